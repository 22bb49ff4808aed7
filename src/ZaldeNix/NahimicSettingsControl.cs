using NahimicSettingsControlLib;

namespace ZaldeNix
{
    /// <summary>
    /// The library's one connection to the settings service, shared by every control.
    /// </summary>
    public static class NahimicSettingsControl
    {
        public static INSControl s_NahimicSettings = new NSControlClass();
    }
}
