// Stand-in for the outside COM library NahimicSettingsControlLib: the types of the settings
// service's type library. The service itself stands in NSControlClass.cs.
using System;

namespace NahimicSettingsControlLib
{
    public enum ENahimicSetting
    {
        NONE,
        NS_GET_VU_METER_ENERGY,
        E_SETTING_SS3D_MUTE_ALL,
        E_SETTING_SS3D_VOLUME,
        E_SETTING_SS3D_BASS_BOOST,
        E_SETTING_SS3D_DEVICE_LABEL,
        E_SETTING_SS3D_EQ_BANDS,
    }

    public enum ENahimicSettingSource
    {
        ELRATRA_UNDEFINED,
        ELRATRA_GLOBAL,
        ELRATRA_PROFILE,
        ELRATRA_APPLICATION,
        ELRATRA_PROFILE_APPLICATION,
    }

    public enum ENahimicSettingType
    {
        NSSTYPE_BOOL,
        NSSTYPE_INT32,
        NSSTYPE_FLOAT,
        NSSTYPE_STRING,
        NSSTYPE_FLTARRAY,
    }

    public enum ENahimicSettingDevice
    {
        NSDEVICE_RENDER,
        NSDEVICE_CAPTURE,
    }

    public struct FltArray
    {
        public float[] afArray;
        public int nCount;
    }

    public interface INSSetting
    {
        void GetType(out ENahimicSettingType eType);
        void GetBoolSetting(out bool bValue);
        void SetBoolSetting(bool bValue);
        void GetLongSetting(out int nValue);
        void SetLongSetting(int nValue);
        void GetFloatSetting(out float fValue);
        void SetFloatSetting(float fValue);
        void GetStringSetting(out string szValue);
        void SetStringSetting(string szValue);
        void SetFltArraySetting(FltArray fltArray);
        void GetBoolTraits(out bool bDefault);
        void GetLongTraits(out int nDefault, out int nMin, out int nMax);
        void GetFloatTraits(out float fDefault, out float fMin, out float fMax);
    }

    public interface INSStore
    {
        void OpenSetting(ENahimicSetting eSetting, out INSSetting setting);
    }

    public interface INSProfile
    {
        void GetId(out Guid id);
        void GetName(out string szName);
        void CanBeReset(ref bool bResettable);
        void Reset();
        void OpenSetting(ENahimicSetting eSetting, out INSSetting setting);
        void OpenApplicationSetting(string szApplicationName, Guid deviceId, ENahimicSetting eSetting, out INSSetting setting);
    }

    public interface INSApplication
    {
        void SetProfile(INSProfile profile);
        void OpenSetting(ENahimicSetting eSetting, out INSSetting setting);
    }

    public interface INSNotificationClient
    {
        void GlobalSettingChanged(ENahimicSetting value);
        void GlobalStreamListChanged();
        void ApplicationAdded(Guid appId);
        void ApplicationRemoved(Guid appId);
        void ApplicationChanged(Guid appId);
        void ApplicationSettingChanged(Guid appId, ENahimicSetting value);
        void ApplicationStreamListChanged(Guid profileId);
        void ProfileAdded(Guid profileId);
        void ProfileRemoved(Guid profileId);
        void ProfileChanged(Guid profileId);
        void ProfileSettingChanged(Guid profileId, ENahimicSetting value);
    }

    public interface INSControl
    {
        void GetSettingSource(ENahimicSetting eSetting, out ENahimicSettingSource eSource);
        void OpenStore(out INSStore store);
        void OpenDefaultProfile(out INSProfile profile);
        void OpenProfile(Guid profileId, out INSProfile profile);
        void GetProfileCount(out int nCount);
        void GetProfile(int nIndex, out INSProfile profile);
        void DuplicateProfile(Guid profileId, out INSProfile profile);
        void RemoveProfile(INSProfile profile);
        void OpenDefaultApplication(out INSApplication application);
        void OpenApplication(string szApplicationName, out INSApplication application);
        void RegisterNotificationClient(ref INSNotificationClient client);
        void UnregisterNotificationClient(ref INSNotificationClient client);
        void GetVUMeterEnergy(ENahimicSetting eSetting, ENahimicSettingDevice eDevice, out float fEnergy);
    }
}
