using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NahimicSettingsControlLib;
using ZaldeNix.ProfileControls;

namespace ZaldeNix
{
    [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
    public partial class ProfileListBox : UserControl, INSNotificationClient
    {
        #region APIs

        /// <summary>
        /// Rebuilds the bound collection from the settings service on every call, so the list
        /// always mirrors the service's current order and count; NSProfile wrappers are new objects
        /// each time, so any reference held in _profile no longer matches an item in the list after
        /// a reload.
        /// </summary>
        private void LoadProfiles()
        {
            // Clear old items
            _profiles.Clear();

            // Create new profile items
            int nCount = 0;
            // A count of zero leaves the list empty and the loop below does nothing.
            NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out nCount);
            for (int i = 0; i < nCount; i++)
            {
                INSProfile profile = null;
                NahimicSettingsControl.s_NahimicSettings.GetProfile(i, out profile);
                _profiles.Add(new NSProfile(profile));
            }
        }

        private void UpdateSelectedProfile()
        {
            if (_profile == null)
                return;

            foreach (NSProfile profile in _profiles)
            {
                if (profile.ID == _profile.ID)
                    PART_ListBox.SelectedItem = profile;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// These properties are registered with ProfileRadioButton as owner, so a ProfileListBox
        /// instance reaching the change callbacks below would be cast from that owner type.
        /// </summary>
        public static readonly DependencyProperty ApplicationProperty =
                                    DependencyProperty.Register("Application", typeof(INSApplication), typeof(ProfileRadioButton),
                                                                new PropertyMetadata(OnApplicationChanged));

        public static readonly DependencyProperty ProfileNameProperty =
                                    DependencyProperty.Register("ProfileName", typeof(string), typeof(ProfileRadioButton),
                                                                new PropertyMetadata(OnProfileNameChanged));

        public static readonly DependencyProperty CurrentProfileIdProperty =
                                    DependencyProperty.Register("CurrentProfileId", typeof(Guid), typeof(ProfileRadioButton));

        public INSApplication Application
        {
            get { return (INSApplication)(GetValue(ApplicationProperty)); }
            set { SetValue(ApplicationProperty, value); }
        }

        /// <summary>
        /// The cast fails with an exception if the property is set on a ProfileRadioButton rather
        /// than a ProfileListBox.
        /// </summary>
        private static void OnApplicationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProfileListBox profileListBox = (ProfileListBox)d;
        }

        public Guid CurrentProfileId
        {
            get { return (Guid)(GetValue(CurrentProfileIdProperty)); }
            set { SetValue(CurrentProfileIdProperty, value); }
        }

        public string ProfileName
        {
            get { return (string)(GetValue(ProfileNameProperty)); }
            set { SetValue(ProfileNameProperty, value); }
        }

        private static void OnProfileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProfileListBox profileListBox = (ProfileListBox)d;
        }

        /// <summary>
        /// Throws a NullReferenceException while no profile is selected, for example after a delete
        /// or before the first selection.
        /// </summary>
        public Guid ProfileId { get { return _profile.ID; } }

        #endregion

        #region Member Variables

        private ObservableCollection<NSProfile> _profiles = new ObservableCollection<NSProfile>();

        private NSProfile _profile;

        public ProfileListBox()
        {
            InitializeComponent();

            // Set the item source
            PART_ListBox.ItemsSource = _profiles;
        }

        /// <summary>
        /// Opens the default application first so SetProfileOnApplication has a target by the time
        /// the user selects a profile.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            INSApplication app = null;
            NahimicSettingsControl.s_NahimicSettings.OpenDefaultApplication(out app);
            Application = app;

            // Register our unique notification client object with AE
            INSNotificationClient client = this;
            // Notifications can arrive on a thread other than the UI thread, which is why the
            // handlers below marshal through the Dispatcher.
            NahimicSettingsControl.s_NahimicSettings.RegisterNotificationClient(ref client);

            // Load and update list
            LoadProfiles();

            // Update which items should be selected
            UpdateSelectedProfile();
        }

        /// <summary>
        /// Unregisters with the same object that was registered on Loaded; Loaded and Unloaded can
        /// fire more than once, and each Loaded registers again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unregister our client
            INSNotificationClient client = this;
            NahimicSettingsControl.s_NahimicSettings.UnregisterNotificationClient(ref client);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ListBox part_ListBox = this.GetTemplateChild("PART_ListBox") as ListBox;
            if (part_ListBox != null)
            {
                PART_ListBox = part_ListBox;
            }
        }

        private void SetProfileOnApplication()
        {
            // Both checks are needed: after a delete _profile is null, and Application is null
            // until Loaded has run.
            if (_profile != null && Application != null)
            {
                Application.SetProfile(_profile.INSProfile);
            }
        }

        #endregion

        #region INSNotificationClient Members

        public void ApplicationChanged(Guid appId)
        {
            Console.WriteLine("ProfileSelector ApplicationChanged");
            // The application changed so update our list
            // We need to update the UI within the UI Thread. 
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Load and update list
                    LoadProfiles();

                    // Update which items should be selected
                    UpdateSelectedProfile();
                }));
        }

        /// <summary>
        /// Runs on the notifying thread, so the service lookup happens there and the reload and the
        /// selection change are posted to the UI thread.
        /// </summary>
        public void ProfileAdded(Guid profileId)
        {
            // A profile was added so select it.
            int nCount = 0;
            NahimicSettingsControl.s_NahimicSettings.GetProfileCount(out nCount);
            for (int i = 0; i < nCount; i++)
            {
                INSProfile profile = null;
                NahimicSettingsControl.s_NahimicSettings.GetProfile(i, out profile);
                Guid guid;
                profile.GetId(out guid);
                // The list is reloaded so it holds the new profile, and the item with its id is
                // selected.
                if (profileId == guid)
                {
                    Console.WriteLine("ProfileSelector ApplicationChanged");
                    // We need to update the UI within the UI Thread. 
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            _profile = new NSProfile(profile);

                            // Load and update list
                            LoadProfiles();

                            // Update which items should be selected
                            UpdateSelectedProfile();
                        }));
                }
            }
        }

        public void ProfileRemoved(Guid profileId)
        {
            // A profile was removed so reload all profiles.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // Load and update list
                    LoadProfiles();

                    // Update which items should be selected
                    UpdateSelectedProfile();
                }));
        }

        // These methods are stubbed out so we don't have to implement them in our UI since we don't
        // use them in this sample. 
        public void GlobalSettingChanged(ENahimicSetting value) { }
        public void GlobalStreamListChanged() { }

        public void ApplicationAdded(Guid appId) { }
        public void ApplicationRemoved(Guid appId) { }

        public void ApplicationSettingChanged(Guid appId, ENahimicSetting value) { }
        public void ApplicationStreamListChanged(Guid profileId) { }

        public void ProfileChanged(Guid profileId) { }
        public void ProfileSettingChanged(Guid profileId, ENahimicSetting value) { }
        #endregion

        #region UI Events
        /// <summary>
        /// Only newly added items are looked at; a pure deselection leaves _profile unchanged.
        /// Applying the profile here means every list-driven selection change, including ones
        /// caused by ProfileAdded, is pushed to the application.
        /// </summary>
        private void PART_ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Collections.IList items = e.AddedItems;
            for (int x = 0; x < items.Count; x++)
            {
                NSProfile profile = (NSProfile)items[x];

                if (_profile != profile)
                {
                    _profile = profile;

                    SetProfileOnApplication();
                }
            }
        }

        /// <summary>
        /// Duplicates the selected profile; nothing happens while no profile is selected.
        /// </summary>
        private void PART_ListBox_AddClick(object sender, RoutedEventArgs e)
        {
            if (_profile != null)
            {
                INSProfile profile = null;
                NahimicSettingsControl.s_NahimicSettings.DuplicateProfile(_profile.ID, out profile);

                // Load and update list
                LoadProfiles();

                // Update which items should be selected
                UpdateSelectedProfile();
            }
        }

        private void PART_ListBox_DelClick(object sender, RoutedEventArgs e)
        {
            if (_profile != null)
            {

                // Delete current profile
                NahimicSettingsControl.s_NahimicSettings.RemoveProfile(_profile.INSProfile);
                // Cleared before the reload so no stale wrapper of the removed profile stays
                // selected; SetProfileOnApplication below then does nothing because _profile is
                // null.
                _profile = null;

                // Load and update list
                LoadProfiles();

                // Update which items should be selected
                UpdateSelectedProfile();

                // Set profile on application
                SetProfileOnApplication();

            }
        }

        private void PART_ListBox_ResetClick(object sender, RoutedEventArgs e)
        {
            if (_profile != null)
            {
                bool bResettable = false;
                // Reset is only called when the profile reports it can be reset.
                _profile.INSProfile.CanBeReset(ref bResettable);
                if (bResettable)
                    _profile.INSProfile.Reset();
            }
        }

        #endregion
    }
}
