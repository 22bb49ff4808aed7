// Stand-in for the settings service behind NahimicSettingsControlLib, kept in memory. Every
// NSControlClass instance is one connection to the same service: the settings, profiles,
// applications, values and notification clients are shared. Notifications go out on the caller's
// thread, and a client may call back into the service while it is told.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace NahimicSettingsControlLib
{
    public class NSControlClass : INSControl
    {
        const int E_INVALIDARG = unchecked((int)0x80070057);

        class SettingTraits
        {
            public ENahimicSettingSource Source;
            public ENahimicSettingType Type;
            public object Default, Min, Max;

            public SettingTraits(ENahimicSettingSource source, ENahimicSettingType type, object def, object min = null, object max = null)
            {
                Source = source;
                Type = type;
                Default = def;
                Min = min;
                Max = max;
            }
        }

        static readonly Dictionary<ENahimicSetting, SettingTraits> s_traits = new Dictionary<ENahimicSetting, SettingTraits>
        {
            { ENahimicSetting.NS_GET_VU_METER_ENERGY, new SettingTraits(ENahimicSettingSource.ELRATRA_GLOBAL, ENahimicSettingType.NSSTYPE_BOOL, false) },
            { ENahimicSetting.E_SETTING_SS3D_MUTE_ALL, new SettingTraits(ENahimicSettingSource.ELRATRA_GLOBAL, ENahimicSettingType.NSSTYPE_BOOL, false) },
            { ENahimicSetting.E_SETTING_SS3D_VOLUME, new SettingTraits(ENahimicSettingSource.ELRATRA_PROFILE, ENahimicSettingType.NSSTYPE_FLOAT, 5.0f, 0.0f, 10.0f) },
            { ENahimicSetting.E_SETTING_SS3D_BASS_BOOST, new SettingTraits(ENahimicSettingSource.ELRATRA_APPLICATION, ENahimicSettingType.NSSTYPE_INT32, 0, -5, 5) },
            { ENahimicSetting.E_SETTING_SS3D_DEVICE_LABEL, new SettingTraits(ENahimicSettingSource.ELRATRA_PROFILE_APPLICATION, ENahimicSettingType.NSSTYPE_STRING, "") },
            { ENahimicSetting.E_SETTING_SS3D_EQ_BANDS, new SettingTraits(ENahimicSettingSource.ELRATRA_PROFILE, ENahimicSettingType.NSSTYPE_FLTARRAY, new FltArray { afArray = new float[0] }) },
        };

        // The first profile is the default one and is never removed.
        static readonly List<Profile> s_profiles = new List<Profile> { new Profile("Default") };
        static readonly List<Application> s_applications = new List<Application>();
        static readonly Dictionary<ENahimicSetting, object> s_globalValues = new Dictionary<ENahimicSetting, object>();
        static readonly List<INSNotificationClient> s_clients = new List<INSNotificationClient>();

        static void Notify(Action<INSNotificationClient> call)
        {
            // A copy, so a client may register or unregister while it is told.
            foreach (INSNotificationClient client in s_clients.ToArray())
            {
                call(client);
            }
        }

        static bool IsDefault(ENahimicSetting eSetting, object value)
        {
            object def = s_traits[eSetting].Default;
            if (value is FltArray)
            {
                return ((FltArray)value).afArray.SequenceEqual(((FltArray)def).afArray);
            }
            return value.Equals(def);
        }

        /// <summary>
        /// One setting in one scope: its value is kept in that scope's values, and a change is
        /// told to the clients the way the scope tells it.
        /// </summary>
        class Setting : INSSetting
        {
            readonly ENahimicSetting _eSetting;
            readonly Dictionary<ENahimicSetting, object> _values;
            readonly Action<INSNotificationClient> _changed;

            public Setting(ENahimicSetting eSetting, Dictionary<ENahimicSetting, object> values, Action<INSNotificationClient> changed)
            {
                _eSetting = eSetting;
                _values = values;
                _changed = changed;
            }

            SettingTraits Traits { get { return s_traits[_eSetting]; } }

            object Value
            {
                get
                {
                    object value;
                    return _values.TryGetValue(_eSetting, out value) ? value : Traits.Default;
                }
                set
                {
                    _values[_eSetting] = value;
                    Notify(_changed);
                }
            }

            public void GetType(out ENahimicSettingType eType) { eType = Traits.Type; }
            public void GetBoolSetting(out bool bValue) { bValue = (bool)Value; }
            public void SetBoolSetting(bool bValue) { Value = bValue; }
            public void GetLongSetting(out int nValue) { nValue = (int)Value; }
            public void SetLongSetting(int nValue) { Value = nValue; }
            public void GetFloatSetting(out float fValue) { fValue = (float)Value; }
            public void SetFloatSetting(float fValue) { Value = fValue; }
            public void GetStringSetting(out string szValue) { szValue = (string)Value; }
            public void SetStringSetting(string szValue) { Value = szValue; }
            public void SetFltArraySetting(FltArray fltArray) { Value = fltArray; }
            public void GetBoolTraits(out bool bDefault) { bDefault = (bool)Traits.Default; }

            public void GetLongTraits(out int nDefault, out int nMin, out int nMax)
            {
                nDefault = (int)Traits.Default;
                nMin = (int)Traits.Min;
                nMax = (int)Traits.Max;
            }

            public void GetFloatTraits(out float fDefault, out float fMin, out float fMax)
            {
                fDefault = (float)Traits.Default;
                fMin = (float)Traits.Min;
                fMax = (float)Traits.Max;
            }
        }

        class Store : INSStore
        {
            public void OpenSetting(ENahimicSetting eSetting, out INSSetting setting)
            {
                setting = new Setting(eSetting, s_globalValues, c => c.GlobalSettingChanged(eSetting));
            }
        }

        class Profile : INSProfile
        {
            public readonly Guid Id = Guid.NewGuid();
            public readonly string Name;
            public readonly Dictionary<ENahimicSetting, object> Values = new Dictionary<ENahimicSetting, object>();
            // The profile-and-application values, by application name and device.
            public readonly Dictionary<string, Dictionary<ENahimicSetting, object>> ApplicationValues = new Dictionary<string, Dictionary<ENahimicSetting, object>>();

            public Profile(string name)
            {
                Name = name;
            }

            public Profile(string name, Profile source)
                : this(name)
            {
                Values = new Dictionary<ENahimicSetting, object>(source.Values);
                foreach (var entry in source.ApplicationValues)
                {
                    ApplicationValues[entry.Key] = new Dictionary<ENahimicSetting, object>(entry.Value);
                }
            }

            IEnumerable<KeyValuePair<ENahimicSetting, object>> AllValues()
            {
                return Values.Concat(ApplicationValues.Values.SelectMany(values => values));
            }

            public void GetId(out Guid id) { id = Id; }
            public void GetName(out string szName) { szName = Name; }

            public void CanBeReset(ref bool bResettable)
            {
                bResettable = AllValues().Any(entry => !IsDefault(entry.Key, entry.Value));
            }

            public void Reset()
            {
                var changed = AllValues().Select(entry => entry.Key).Distinct().ToList();
                Values.Clear();
                ApplicationValues.Clear();
                foreach (ENahimicSetting eSetting in changed)
                {
                    Notify(c => c.ProfileSettingChanged(Id, eSetting));
                }
            }

            public void OpenSetting(ENahimicSetting eSetting, out INSSetting setting)
            {
                setting = new Setting(eSetting, Values, c => c.ProfileSettingChanged(Id, eSetting));
            }

            public void OpenApplicationSetting(string szApplicationName, Guid deviceId, ENahimicSetting eSetting, out INSSetting setting)
            {
                string key = szApplicationName + "|" + deviceId;
                Dictionary<ENahimicSetting, object> values;
                if (!ApplicationValues.TryGetValue(key, out values))
                {
                    values = ApplicationValues[key] = new Dictionary<ENahimicSetting, object>();
                }
                setting = new Setting(eSetting, values, c => c.ProfileSettingChanged(Id, eSetting));
            }
        }

        class Application : INSApplication
        {
            public readonly Guid Id = Guid.NewGuid();
            public readonly string Name;
            public readonly Dictionary<ENahimicSetting, object> Values = new Dictionary<ENahimicSetting, object>();
            public Profile Profile = s_profiles[0];

            public Application(string name)
            {
                Name = name;
            }

            /// <summary>
            /// Tells ApplicationChanged only when the application's profile really changes.
            /// </summary>
            public void SetProfile(INSProfile profile)
            {
                if (Profile == profile)
                    return;
                Profile = (Profile)profile;
                Notify(c => c.ApplicationChanged(Id));
            }

            public void OpenSetting(ENahimicSetting eSetting, out INSSetting setting)
            {
                setting = new Setting(eSetting, Values, c => c.ApplicationSettingChanged(Id, eSetting));
            }
        }

        public void GetSettingSource(ENahimicSetting eSetting, out ENahimicSettingSource eSource)
        {
            SettingTraits traits;
            eSource = s_traits.TryGetValue(eSetting, out traits) ? traits.Source : ENahimicSettingSource.ELRATRA_UNDEFINED;
        }

        public void OpenStore(out INSStore store)
        {
            store = new Store();
        }

        public void OpenDefaultProfile(out INSProfile profile)
        {
            profile = s_profiles[0];
        }

        public void OpenProfile(Guid profileId, out INSProfile profile)
        {
            profile = s_profiles.FirstOrDefault(p => p.Id == profileId);
            if (profile == null)
                throw new COMException("No profile " + profileId, E_INVALIDARG);
        }

        public void GetProfileCount(out int nCount)
        {
            nCount = s_profiles.Count;
        }

        public void GetProfile(int nIndex, out INSProfile profile)
        {
            profile = s_profiles[nIndex];
        }

        public void DuplicateProfile(Guid profileId, out INSProfile profile)
        {
            INSProfile source;
            OpenProfile(profileId, out source);
            Profile copy = new Profile(((Profile)source).Name + " copy", (Profile)source);
            s_profiles.Add(copy);
            profile = copy;
            Notify(c => c.ProfileAdded(copy.Id));
        }

        /// <summary>
        /// Applications on the removed profile go back to the default profile, which itself can't
        /// be removed.
        /// </summary>
        public void RemoveProfile(INSProfile profile)
        {
            Profile removed = (Profile)profile;
            if (removed == s_profiles[0])
                throw new COMException("The default profile can't be removed", E_INVALIDARG);
            s_profiles.Remove(removed);
            Notify(c => c.ProfileRemoved(removed.Id));
            foreach (Application application in s_applications.Where(a => a.Profile == removed))
            {
                application.SetProfile(s_profiles[0]);
            }
        }

        public void OpenDefaultApplication(out INSApplication application)
        {
            OpenApplication("Default", out application);
        }

        public void OpenApplication(string szApplicationName, out INSApplication application)
        {
            Application found = s_applications.FirstOrDefault(a => a.Name == szApplicationName);
            if (found == null)
            {
                found = new Application(szApplicationName);
                s_applications.Add(found);
            }
            application = found;
        }

        public void RegisterNotificationClient(ref INSNotificationClient client)
        {
            s_clients.Add(client);
        }

        public void UnregisterNotificationClient(ref INSNotificationClient client)
        {
            s_clients.Remove(client);
        }

        /// <summary>
        /// The level of a sound device stands here as the setting's current value, as the default
        /// application has it, while NS_GET_VU_METER_ENERGY is on; 0 while it is off. Both devices
        /// show the same level.
        /// </summary>
        public void GetVUMeterEnergy(ENahimicSetting eSetting, ENahimicSettingDevice eDevice, out float fEnergy)
        {
            fEnergy = 0.0f;
            bool bOn;
            new Setting(ENahimicSetting.NS_GET_VU_METER_ENERGY, s_globalValues, null).GetBoolSetting(out bOn);
            if (!bOn)
                return;

            INSApplication application;
            OpenDefaultApplication(out application);
            Application current = (Application)application;
            Dictionary<ENahimicSetting, object> values;
            switch (s_traits[eSetting].Source)
            {
                case ENahimicSettingSource.ELRATRA_GLOBAL: values = s_globalValues; break;
                case ENahimicSettingSource.ELRATRA_APPLICATION: values = current.Values; break;
                default: values = current.Profile.Values; break;
            }
            new Setting(eSetting, values, null).GetFloatSetting(out fEnergy);
        }
    }
}
