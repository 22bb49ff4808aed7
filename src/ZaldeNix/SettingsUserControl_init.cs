/*
 * Builds the control's SettingsHandler by reflection, choosing the expert handler class when
 * asked, and passes the control to the handler's constructor. Loaded initializes the handler and
 * subscribes to dispatcher shutdown. Shutdown runs OnShutdown and then uninitializes the handler.
 * SwitchToExpertHandler lets the property-change callbacks replace the handler later.
 */
using System;
using System.Windows;
using NahimicSettingsControlLib;

namespace ZaldeNix
{
    public partial class SettingsUserControl : System.Windows.Controls.UserControl
    {
        public SettingsUserControl()
        {
            Init(false);
        }

        public SettingsUserControl(bool bExpertMode)
        {
            Init(bExpertMode);
        }

        void Init(bool bExpertMode)
        {
            // The names are namespace-qualified, so Type.GetType looks them up in the calling
            // assembly; the class must have a constructor that takes this control.
            var handlerClass = bExpertMode ? Type.GetType("ZaldeNix.SettingsHandlerExpert") :
                                             Type.GetType("ZaldeNix.SettingsHandler");
            SettingsHandler = (SettingsHandler)Activator.CreateInstance(handlerClass, this);
            Loaded += SettingsUserControl_Loaded;
        }

        ~SettingsUserControl()
        {
            Loaded -= SettingsUserControl_Loaded;
        }

        internal void SwitchToExpertHandler()
        {
            var handlerClass = Type.GetType("ZaldeNix.SettingsHandlerExpert");
            SettingsHandler = (SettingsHandler)Activator.CreateInstance(handlerClass, this);
        }

        void SettingsUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription when Loaded fires again after the
            // control is unloaded and reloaded.
            this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
            SettingsHandler.Initialize();
        }

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // Runs before Uninitialize, so a subclass override can still use a live handler.
            OnShutdown();
            this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
            SettingsHandler.Uninitialize();
        }

        protected virtual void OnShutdown()
        {

        }

        public virtual void Notify(ENahimicSetting eSetting)
        {
        }


    }
}
