using System;
using NahimicSettingsControlLib;

namespace ZaldeNix
{
    /// <summary>
    /// The handler of settings whose source is profile-and-application: they are opened from the
    /// control's profile, for its application and device.
    /// </summary>
    public class SettingsHandlerExpert : SettingsHandler
    {
        public SettingsHandlerExpert(SettingsUserControl control)
            : base(control)
        {
        }

        protected override INSSetting OpenSetting(ENahimicSetting eSetting, Guid profileId, string applicationName, Guid deviceId)
        {
            if (ENSettingSource != ENahimicSettingSource.ELRATRA_PROFILE_APPLICATION)
                return base.OpenSetting(eSetting, profileId, applicationName, deviceId);

            INSProfile profile;
            NahimicSettingsControl.s_NahimicSettings.OpenProfile(profileId, out profile);
            INSSetting setting;
            profile.OpenApplicationSetting(applicationName, deviceId, eSetting, out setting);
            return setting;
        }
    }
}
