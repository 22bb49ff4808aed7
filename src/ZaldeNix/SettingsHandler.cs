using System;
using System.Linq;
using System.Windows.Threading;
using NahimicSettingsControlLib;

namespace ZaldeNix
{
    /// <summary>
    /// Opens the control's setting where its source keeps it, and hands the service's changes of
    /// the control's settings on to the control's Notify, on the control's UI thread.
    /// </summary>
    public class SettingsHandler : INSNotificationClient
    {
        readonly SettingsUserControl _control;
        // The single setting, or every entry of the list; the first one is opened.
        ENahimicSetting[] _settings = { ENahimicSetting.NONE };
        bool _isRegistered;

        public SettingsHandler(SettingsUserControl control)
        {
            _control = control;
        }

        /// <summary>
        /// Null while the control has no setting or its source is undefined.
        /// </summary>
        public INSSetting NSSetting { get; private set; }

        public bool IsMuted { get; set; }

        public ENahimicSettingSource ENSettingSource { get; private set; }

        /// <summary>
        /// Registers with the service once, however often the control is loaded.
        /// </summary>
        public void Initialize()
        {
            if (_isRegistered)
                return;
            INSNotificationClient client = this;
            NahimicSettingsControl.s_NahimicSettings.RegisterNotificationClient(ref client);
            _isRegistered = true;
        }

        public void Uninitialize()
        {
            if (!_isRegistered)
                return;
            INSNotificationClient client = this;
            NahimicSettingsControl.s_NahimicSettings.UnregisterNotificationClient(ref client);
            _isRegistered = false;
        }

        public void UpdateInternalSettings()
        {
            if (_control.NSettingList != null)
                _settings = _control.NSettingList.Select(entry => entry.NSetting).ToArray();
            else
                _settings = new[] { _control.NSetting };

            ENahimicSettingSource eSource;
            NahimicSettingsControl.s_NahimicSettings.GetSettingSource(_settings[0], out eSource);
            ENSettingSource = eSource;
            NSSetting = OpenSetting(_settings[0], _control.NSProfileId, _control.NSApplicationName, _control.NSDeviceId);
        }

        public void UpdateProfile(Guid profileId)
        {
            NSSetting = OpenSetting(_settings[0], profileId, _control.NSApplicationName, _control.NSDeviceId);
        }

        public void UpdateApplication(string applicationName)
        {
            NSSetting = OpenSetting(_settings[0], _control.NSProfileId, applicationName, _control.NSDeviceId);
        }

        public void UpdateDevice(Guid deviceId)
        {
            NSSetting = OpenSetting(_settings[0], _control.NSProfileId, _control.NSApplicationName, deviceId);
        }

        /// <summary>
        /// Global settings come from the store, profile settings from the profile and application
        /// settings from the application; any other source opens nothing.
        /// </summary>
        protected virtual INSSetting OpenSetting(ENahimicSetting eSetting, Guid profileId, string applicationName, Guid deviceId)
        {
            INSSetting setting = null;
            switch (ENSettingSource)
            {
                case ENahimicSettingSource.ELRATRA_GLOBAL:
                    INSStore store;
                    NahimicSettingsControl.s_NahimicSettings.OpenStore(out store);
                    store.OpenSetting(eSetting, out setting);
                    break;

                case ENahimicSettingSource.ELRATRA_PROFILE:
                    INSProfile profile;
                    NahimicSettingsControl.s_NahimicSettings.OpenProfile(profileId, out profile);
                    profile.OpenSetting(eSetting, out setting);
                    break;

                case ENahimicSettingSource.ELRATRA_APPLICATION:
                    INSApplication application;
                    NahimicSettingsControl.s_NahimicSettings.OpenApplication(applicationName, out application);
                    application.OpenSetting(eSetting, out setting);
                    break;
            }
            return setting;
        }

        #region INSNotificationClient Members

        void SettingChanged(ENahimicSetting value)
        {
            if (!_settings.Contains(value))
                return;
            // Notifications can arrive on any thread; the control is updated on its UI thread.
            _control.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => _control.Notify(value)));
        }

        public void GlobalSettingChanged(ENahimicSetting value) { SettingChanged(value); }
        public void ApplicationSettingChanged(Guid appId, ENahimicSetting value) { SettingChanged(value); }
        public void ProfileSettingChanged(Guid profileId, ENahimicSetting value) { SettingChanged(value); }

        public void GlobalStreamListChanged() { }
        public void ApplicationAdded(Guid appId) { }
        public void ApplicationRemoved(Guid appId) { }
        public void ApplicationChanged(Guid appId) { }
        public void ApplicationStreamListChanged(Guid profileId) { }
        public void ProfileAdded(Guid profileId) { }
        public void ProfileRemoved(Guid profileId) { }
        public void ProfileChanged(Guid profileId) { }
        #endregion
    }
}
