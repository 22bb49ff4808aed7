/*
 * Runs the application's startup and shutdown around a set of COM settings objects. App_Startup
 * creates the log folder, loads English and current-language strings, enforces a single running
 * instance unless started with /restart, and initializes the profile COM object. It shares that
 * object's settings-control instance through NSControlStore, checks that the settings store can be
 * read, and finally merges the theme. Dispatcher_ShutdownStarted undoes these steps.
 * App_DispatcherUnhandledException logs each unhandled UI-thread exception and relaunches with
 * /restart on one COM error code.
 */
using System;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;

namespace NhSMConfig
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Holds only the file name until App_Startup adds the folder in front of it, so a
        /// LogToFile call made before startup appends to app.log in the current directory.
        /// </summary>
        static String logFileName = "app.log";
        public static String tempFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\nhBriveriaU7Camo1.1.0";
        public static SonicMapperProfileCOMDllLib.SonicMapperNahimicSettingsCOM sonicMapperNSCOM = new SonicMapperProfileCOMDllLib.SonicMapperNahimicSettingsCOM();

        private LanguageManager.Manager appLanguageManager;
        private System.Threading.Mutex srMutex;

        private void App_Startup(object sender, StartupEventArgs e)
        {
            // Sets the explicit AppUserModelID, which is inherited by child process.
            // Allows pinning the window and get a different thumbnail taskbar.
            Win32Helpers.Shell.SetCurrentProcessExplicitAppUserModelID("ObroDorcomputer.Inc.nhBriveriaU7Camo.SonicRadar");

            logFileName = tempFolderPath + "/" + logFileName;

            // Create folder for the log file
            if (!System.IO.Directory.Exists(tempFolderPath))
            {
                System.IO.Directory.CreateDirectory(tempFolderPath);
            }

            // Initialize Language Manager
            appLanguageManager = new LanguageManager.Manager(LanguageManager.Manager.LocalizationResourceType.LocalizationFileGenerated);
            // The single-instance check that follows is skipped only when the argument list is
            // exactly one item equal to /restart; for example, "/restart /x" is still checked.
            appLanguageManager.InitializeUILanguage(Resources);

            // Is a restart ?
            if (e.Args == null || e.Args.Count() != 1 || !e.Args[0].Equals("/restart"))
            {
                // Check if there already a instance of the application running.
                if (IsAlreadyRunning())
                {
                    // Shutdown if already a running instance detected.
                    Shutdown();
                }
            }
            
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

            // Initialize SonicMapperProfile
            sonicMapperNSCOM.Initialize();

            // Get NS Instance
            object _ns = null;
            sonicMapperNSCOM.GetNSInstance(out _ns);
            // The cast throws InvalidCastException if the returned object does not implement
            // INSControl.
            NSControlStore._nsCtrl = (NahimicSettingsControlLib.INSControl)_ns;
            
            // Set NS Instance for Profile
            SonicMapperProfileCOMDllLib.SonicMapperEnhancerProfileCOM mapperEnhancerProfile = new SonicMapperProfileCOMDllLib.SonicMapperEnhancerProfileCOM();
            mapperEnhancerProfile.SetNSInstance(NSControlStore._nsCtrl);

            // Set NS Instance for application profile
            SonicMapperProfileCOMDllLib.SonicMapperApplicationProfileCOM mapperApplicationProfile = new SonicMapperProfileCOMDllLib.SonicMapperApplicationProfileCOM();
            mapperApplicationProfile.SetNSInstance(NSControlStore._nsCtrl);

            try
            {
                bool isGlobalMuted = false;
                NahimicSettingsControlLib.INSStore store;
                // Any exception while opening the store, opening the mute setting or reading it is
                // treated as the settings component being absent.
                ZaldeNix.NahimicSettingsControl.s_NahimicSettings.OpenStore(out store);

                NahimicSettingsControlLib.INSSetting setting;
                store.OpenSetting(NahimicSettingsControlLib.ENahimicSetting.E_SETTING_SS3D_MUTE_ALL, out setting);

                setting.GetBoolSetting(out isGlobalMuted);
            }
            catch
            {
                LogToFile("NahimicSettings is not installed.");
                Shutdown();
            }

            ThemeLoader.LoadAssociatedTheme(Resources);
        }

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // Uninit
            sonicMapperNSCOM.Uninitialize();

            if (appLanguageManager != null)
            {
                appLanguageManager.UninitializeUILanguage();
            }

            if (srMutex != null)
            {
                // srMutex is non-null only when this process created the mutex. ReleaseMutex must
                // run on the thread that acquired it, which is the dispatcher thread that ran
                // App_Startup.
                srMutex.ReleaseMutex();
            }
        }

        //
        //
        // Check if there already a instance of the application running.
        //
        //
        private bool IsAlreadyRunning()
        {
            const string mutexName = "SonicRadar-nhBriveriaU7Camo";

            bool createMutex;
            // initiallyOwned is true, so when the name is new this thread owns the mutex. When
            // another process already created it, ownership is not granted and the reference is
            // dropped.
            srMutex = new System.Threading.Mutex(true, mutexName, out createMutex);

            if (!createMutex)
            {
                srMutex = null;
            }

            return !createMutex;
        }

        public static void LogToFile(String textToLog)
        {
            try
            {
                // AppendText creates the file when it does not exist. Any I/O error is swallowed,
                // so logging never throws.
                using (System.IO.StreamWriter logFile = System.IO.File.AppendText(logFileName))
                {
                    string logMessage = string.Format("{0} : {1}", System.DateTime.Now, textToLog);
                    logFile.WriteLine(logMessage);
                }
            }
            catch
            {
            }
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            LogToFile(e.Exception.Message);
            // Restart the application on this COM error
            if (e.Exception.GetType() == typeof(System.Runtime.InteropServices.COMException))
            {
                // Reached only for exactly COMException and not its subclasses, because the test
                // compares types with GetType.
                var comException = (System.Runtime.InteropServices.COMException)e.Exception;
                int res = -2003303418;
                if(comException.ErrorCode == res)
                {
                    // The new process gets /restart so it skips the single-instance check, because
                    // this process may still hold the mutex while it shuts down.
                    System.Diagnostics.Process.Start(System.Environment.ProcessPath, "/restart");
                    Current.Shutdown();
                }
            }

            // Prevent default unhandled exception processing
            e.Handled = true;
        }
    }

    public static class NSControlStore
    {
        /// <summary>
        /// Set in App_Startup from the object returned by GetNSInstance; it is null before that.
        /// </summary>
        public static NahimicSettingsControlLib.INSControl _nsCtrl;
    }
}
