/*
 * Drives a progress bar as a level meter for one setting and one target, polling the energy every
 * 50 ms from a timer shared by all instances. Loaded sets the bar's range from the setting's float
 * traits and adds this instance's UpdateVumeter to the shared timer. The first loaded instance
 * starts the timer and turns the NS_GET_VU_METER_ENERGY setting on, and the last unloaded one
 * stops the timer and turns it off. The shared instanceCounter decides which call is first or
 * last, so each Loaded must be matched by one Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using NahimicSettingsControlLib;

namespace ZaldeNix
{
    [TemplatePart(Name = "PART_NSVumeter", Type = typeof(ProgressBar))]
    public partial class NahimicSettingsVUMeter : SettingsUserControl
    {
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Identifies the Orientation dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(System.Windows.Controls.Orientation), typeof(NahimicSettingsVUMeter));

        public NahimicSettingsControlLib.ENahimicSettingDevice NSTarget
        {
            get { return (NahimicSettingsControlLib.ENahimicSettingDevice)GetValue(NSTargetProperty); }
            // The field keeps a copy; the timer tick reads the property, so a value set through
            // markup, a binding or a style, which does not pass through this setter, still counts.
            set { SetValue(NSTargetProperty, value); _NSTarget = value; }
        }

        public static readonly DependencyProperty NSTargetProperty =
        DependencyProperty.Register("NSTarget", typeof(NahimicSettingsControlLib.ENahimicSettingDevice), typeof(NahimicSettingsVUMeter));

        private NahimicSettingsControlLib.ENahimicSettingDevice _NSTarget;

        /// <summary>
        /// Static, so one timer serves every meter, and each loaded meter adds its own Tick handler
        /// to it.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer vumeterTimer = new DispatcherTimer();
        /// <summary>
        /// Number of meters loaded and not yet unloaded; the timer runs while it is above zero.
        /// </summary>
        private static int instanceCounter = 0;

        private double SettingsMinimum;
        private double SettingsMaximum;
        private double SettingsDefault;
        private double SettingsValue = 3.0;


        public NahimicSettingsVUMeter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Timer tick: reads the current energy for this control's setting and NSTarget and shows
        /// it. The bar keeps the value within the Minimum and Maximum set at load.
        /// </summary>
        public void UpdateVumeter(object sender, EventArgs e)
        {
            float value = 0.0f;
            NahimicSettingsControl.s_NahimicSettings.GetVUMeterEnergy(NSetting, NSTarget, out value);
            SettingsValue = value;

            PART_NSVumeter.Value = value;
        }

        private void NahimicSettingsBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            Single minimum, maximum, defaultValue;
            SettingsHandler.NSSetting.GetFloatTraits(out defaultValue, out minimum, out maximum);
            SettingsDefault = defaultValue;
            SettingsMinimum = minimum;
            SettingsMaximum = maximum;
            PART_NSVumeter.Minimum = minimum;
            PART_NSVumeter.Maximum = maximum;
            // Orientation is copied to the bar once, at load time.
            PART_NSVumeter.Orientation = Orientation;

            vumeterTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            lock (vumeterTimer)
            {
                vumeterTimer.Tick += UpdateVumeter;
                // For example, when two meters load, the first starts the timer and enables the
                // energy setting, and the second only adds its handler; both then update every 50
                // ms. The setting is disabled only when the second of them unloads.
                if (instanceCounter == 0)
                {
                    vumeterTimer.Start();
                    NahimicSettingsControlLib.INSStore settingsStore;
                    NahimicSettingsControl.s_NahimicSettings.OpenStore(out settingsStore);
                    NahimicSettingsControlLib.INSSetting nsSetting;

                    settingsStore.OpenSetting(ENahimicSetting.NS_GET_VU_METER_ENERGY, out nsSetting);
                    nsSetting.SetBoolSetting(true);
                }
                instanceCounter++;
            }
        }
        private void NahimicSettingsBaseControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            lock (vumeterTimer)
            {
                vumeterTimer.Tick -= UpdateVumeter;
                instanceCounter--;
                if (instanceCounter == 0)
                {
                    vumeterTimer.Stop();

                    NahimicSettingsControlLib.INSStore settingsStore;
                    NahimicSettingsControl.s_NahimicSettings.OpenStore(out settingsStore);
                    NahimicSettingsControlLib.INSSetting nsSetting;

                    settingsStore.OpenSetting(ENahimicSetting.NS_GET_VU_METER_ENERGY, out nsSetting);
                    nsSetting.SetBoolSetting(false);
                }
            }
        }

        protected override void OnShutdown()
        {
            // Turns the energy setting off without checking instanceCounter or stopping the timer.
            NahimicSettingsControlLib.INSStore settingsStore;
            NahimicSettingsControl.s_NahimicSettings.OpenStore(out settingsStore);
            NahimicSettingsControlLib.INSSetting nsSetting;

            settingsStore.OpenSetting(ENahimicSetting.NS_GET_VU_METER_ENERGY, out nsSetting);
            nsSetting.SetBoolSetting(false);
        }
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code 
        /// or internal processes (such as a rebuilding layout pass) call 
        /// System.Windows.Controls.Control.ApplyTemplate(). In simplest terms, this means 
        /// the method is called just before a UI element displays in an application. 
        /// For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part, or one of another type, leaves the field as it was.
            ProgressBar part_NSVumeter = GetTemplateChild("PART_NSVumeter") as ProgressBar;
            if (part_NSVumeter != null)
            {
                this.PART_NSVumeter = part_NSVumeter;
            }
        }
    }
}
