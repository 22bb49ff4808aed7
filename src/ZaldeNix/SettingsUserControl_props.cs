/*
 * Declares the dependency properties that choose which setting or settings the control edits and
 * in which scope (profile, application or device). Each change is forwarded to the
 * SettingsHandler. NSetting and NSettingList exclude each other through coercion: whichever is set
 * second is dropped, NSetting to NONE or the list to null. A change to either looks up the
 * setting's source and, for a profile-application source, swaps in the expert handler before
 * asking it to refresh. The scope properties fall back to their defaults when the handler's source
 * belongs to another scope, unless that source is still undefined.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
using NahimicSettingsControlLib;

namespace ZaldeNix
{
    public partial class SettingsUserControl
    {
        #region DependencyProperties/Setting

        public static readonly DependencyProperty NSettingProperty =
              DependencyProperty.Register("NSetting", typeof(ENahimicSetting), typeof(SettingsUserControl),
                  new PropertyMetadata(ENahimicSetting.NONE, OnNSettingChanged, CoerceSetting));
        public ENahimicSetting NSetting
        {
            get { return (ENahimicSetting)GetValue(NSettingProperty); }
            set { SetValue(NSettingProperty, value); }
        }

        /// <summary>
        /// The setting's source is queried even when the new value is NONE, for example after
        /// coercion.
        /// </summary>
        static void OnNSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var settings = (SettingsUserControl)d;
            {
                ENahimicSettingSource eSource;
                NahimicSettingsControl.s_NahimicSettings.GetSettingSource(settings.NSetting, out eSource);
                // Compares exact runtime types, so a handler that is already expert is kept and
                // not rebuilt.
                if (eSource == ENahimicSettingSource.ELRATRA_PROFILE_APPLICATION &&
                    (settings.SettingsHandler.GetType() != Type.GetType("ZaldeNix.SettingsHandlerExpert")))
                    settings.SwitchToExpertHandler();
            }
            // Runs after any swap, so the refresh happens on the handler that matches the new
            // source.
            settings.SettingsHandler.UpdateInternalSettings();
        }

        /// <summary>
        /// Example: with a list already set, assigning any setting stores NONE. Assigning a setting
        /// first and a list afterwards keeps the setting, because CoerceSettingList then discards
        /// the list.
        /// </summary>
        static object CoerceSetting(DependencyObject d, object value)
        {
            var settings = (SettingsUserControl)d;
            if (settings.NSettingList != null)
                return ENahimicSetting.NONE;
            return value;
        }

        #endregion

        #region DependencyProperties/NSettingList

        /// <summary>
        /// IsValidSettingList runs before coercion, and WPF rejects a value it refuses with an
        /// ArgumentException from SetValue.
        /// </summary>
        public static readonly DependencyProperty NSettingListProperty =
           DependencyProperty.Register("NSettingList", typeof(NahimicSettingEntryList), typeof(SettingsUserControl),
               new FrameworkPropertyMetadata(null, OnNSettingListChanged, CoerceSettingList),
               IsValidSettingList);
        public NahimicSettingEntryList NSettingList
        {
            get { return (NahimicSettingEntryList)GetValue(NSettingListProperty); }
            set { SetValue(NSettingListProperty, value); }
        }

        static void OnNSettingListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var settings = (SettingsUserControl)d;
            if (settings.NSettingList != null)
            {
                ENahimicSettingSource eSource;
                // Only the first entry decides the source; IsValidSettingList guarantees every
                // entry shares it. Coercion turns an empty list into null, which has no entry to
                // ask, so a null list skips this lookup.
                NahimicSettingsControl.s_NahimicSettings.GetSettingSource(settings.NSettingList[0].NSetting, out eSource);
                if (eSource == ENahimicSettingSource.ELRATRA_PROFILE_APPLICATION &&
                    (settings.SettingsHandler.GetType() != Type.GetType("ZaldeNix.SettingsHandlerExpert")))
                    settings.SwitchToExpertHandler();
            }
            // Reached with a null list too, so the handler refreshes after the list has been
            // cleared or coerced away.
            settings.SettingsHandler.UpdateInternalSettings();
        }

        /// <summary>
        /// An NSetting that is already set takes precedence, so any assigned list is replaced by
        /// null.
        /// </summary>
        static object CoerceSettingList(DependencyObject d, object value)
        {
            var settings = (SettingsUserControl)d;
            if (settings.NSetting != ENahimicSetting.NONE)
                return null;
            if (value != null)
            {
                var settingList = (ObservableCollection<NahimicSettingEntry>)value;
                if (settingList.Count == 0)
                    return null;
            }
            return value;
        }

        /// <summary>
        /// Example: sources PROFILE, PROFILE, APPLICATION fail at the third entry. UNDEFINED
        /// entries at the start are not compared, so UNDEFINED followed by PROFILE passes, while
        /// PROFILE followed by UNDEFINED fails. An empty list passes here and is coerced to null
        /// afterwards.
        /// </summary>
        static bool IsValidSettingList(object value)
        {
            if (value == null)
                return true;

            var settingList = (ObservableCollection<NahimicSettingEntry>)value;
            ENahimicSettingSource eSource = ENahimicSettingSource.ELRATRA_UNDEFINED;
            ENahimicSettingSource eSelectedSource = ENahimicSettingSource.ELRATRA_UNDEFINED;
            foreach (var s in settingList)
            {
                NahimicSettingsControl.s_NahimicSettings.GetSettingSource(s.NSetting, out eSource);
                if (eSource != eSelectedSource && eSelectedSource != ENahimicSettingSource.ELRATRA_UNDEFINED)
                    return false;

                eSelectedSource = eSource;
            }
            return true;
        }
        #endregion

        #region DependencyProperties/NSProfileId

        /// <summary>
        /// The default comes from DefaultProfileId when the static field is initialized, so the
        /// settings service is queried the first time this type is used.
        /// </summary>
        public static readonly DependencyProperty NSProfileIdProperty =
           DependencyProperty.Register("NSProfileId", typeof(Guid), typeof(SettingsUserControl),
               new FrameworkPropertyMetadata(DefaultProfileId, OnNSProfileIdChanged, CoerceNSProfileId));
        public Guid NSProfileId
        {
            get { return (Guid)GetValue(NSProfileIdProperty); }
            set { SetValue(NSProfileIdProperty, value); }
        }

        private static void OnNSProfileIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var settings = (SettingsUserControl)d;
            // Receives the value after coercion, which may already be the default profile id.
            settings.SettingsHandler.UpdateProfile((Guid)(e.NewValue));
        }

        static object CoerceNSProfileId(DependencyObject d, object value)
        {
            var settings = (SettingsUserControl)d;
            SettingsHandler settingsHandler = settings.SettingsHandler;
            // Example: with an APPLICATION source, any id assigned here becomes the default
            // profile id. A PROFILE or UNDEFINED source keeps the assigned value.
            if (settingsHandler.ENSettingSource != ENahimicSettingSource.ELRATRA_PROFILE && settingsHandler.ENSettingSource != ENahimicSettingSource.ELRATRA_UNDEFINED)
                return DefaultProfileId;
            return value;
        }

        /// <summary>
        /// Each read asks the service again for the default profile. The result is not cached.
        /// </summary>
        public static Guid DefaultProfileId
        {
            get
            {
                INSProfile profile;
                NahimicSettingsControl.s_NahimicSettings.OpenDefaultProfile(out profile);
                Guid id;
                profile.GetId(out id);
                return id;
            }
        }

        #endregion

        #region DependencyProperties/NSApplicationName

        /// <summary>
        /// "Default" is both the initial value and the fallback that coercion uses.
        /// </summary>
        public static readonly DependencyProperty NSApplicationNameProperty =
           DependencyProperty.Register("NSApplicationName", typeof(string), typeof(SettingsUserControl),
               new FrameworkPropertyMetadata("Default", OnNSApplicationNameChanged, CoerceNSApplicationName));
        public string NSApplicationName
        {
            get { return (string)GetValue(NSApplicationNameProperty); }
            set { SetValue(NSApplicationNameProperty, value); }
        }

        static void OnNSApplicationNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var settings = (SettingsUserControl)d;
            settings.SettingsHandler.UpdateApplication((string)(e.NewValue));
        }

        static object CoerceNSApplicationName(DependencyObject d, object value)
        {
            var settings = (SettingsUserControl)d;
            SettingsHandler settingsHandler = settings.SettingsHandler;
            // Only an APPLICATION or UNDEFINED source keeps the assigned name; any other source
            // stores "Default".
            if (settingsHandler.ENSettingSource != ENahimicSettingSource.ELRATRA_APPLICATION && settingsHandler.ENSettingSource != ENahimicSettingSource.ELRATRA_UNDEFINED)
                return "Default";
            return value;
        }
        #endregion

        #region DependencyProperties/NSDeviceId

        public static readonly DependencyProperty NSDeviceIdProperty =
           DependencyProperty.Register("NSDeviceId", typeof(Guid), typeof(SettingsUserControl),
               new FrameworkPropertyMetadata(Guid.Empty, OnNSDeviceIdChanged, CoerceNSDeviceId));
        public Guid NSDeviceId
        {
            get { return (Guid)GetValue(NSDeviceIdProperty); }
            set { SetValue(NSDeviceIdProperty, value); }
        }

        static void OnNSDeviceIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var settings = (SettingsUserControl)d;
            settings.SettingsHandler.UpdateDevice((Guid)(e.NewValue));
        }

        static object CoerceNSDeviceId(DependencyObject d, object value)
        {
            var settings = (SettingsUserControl)d;
            SettingsHandler settingsHandler = settings.SettingsHandler;
            // Only a PROFILE_APPLICATION or UNDEFINED source keeps the device id; any other source
            // stores Guid.Empty.
            if (settingsHandler.ENSettingSource != ENahimicSettingSource.ELRATRA_PROFILE_APPLICATION && settingsHandler.ENSettingSource != ENahimicSettingSource.ELRATRA_UNDEFINED)
                return Guid.Empty;
            return value;
        }

        #endregion

        #region Handler

        /// <summary>
        /// The coerce callbacks read this property, so Init assigns it in the constructor, before
        /// any of these properties can be set. SwitchToExpertHandler replaces it later.
        /// </summary>
        public SettingsHandler SettingsHandler { get; internal set; }

        #endregion
    }
}
