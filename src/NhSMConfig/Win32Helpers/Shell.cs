using System.Runtime.InteropServices;

namespace Win32Helpers
{
    public static class Shell
    {
        /// <summary>
        /// Sets the AppUserModelID of the current process, by which the taskbar groups and pins
        /// its windows.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern void SetCurrentProcessExplicitAppUserModelID(string AppID);
    }
}
