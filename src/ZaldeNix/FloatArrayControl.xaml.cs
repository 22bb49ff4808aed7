/*
 * Lets the user pick a text file of comma-separated numbers and stores them as a float array
 * setting through the SettingsHandler that the base class creates. The load button's Click handler
 * is wired by Initialize, which runs both when the control loads and when its template is applied.
 * The _isInitialized flag keeps it to one subscription. Numbers are parsed with the invariant
 * culture, so a point, not a comma, marks the decimals.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NahimicSettingsControlLib;
using Microsoft.Win32;
using System.IO;
using System.Globalization;

namespace ZaldeNix
{
    /// <summary>
    /// Interaction logic for FloatArrayControl.xaml
    /// </summary>
    [TemplatePart(Name = "PART_LoadButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Label", Type = typeof(Label))]
    public partial class FloatArrayControl : SettingsUserControl
    {
        public FloatArrayControl()
        {
            InitializeComponent();
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
        }
        void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Set on the first Initialize call so that the Loaded event and OnApplyTemplate together
        /// attach only one Click handler.
        /// </summary>
        bool _isInitialized = false;

        void Initialize()
        {
            if (_isInitialized == false)
            {
                PART_LoadButton.Click += PART_LoadButton_Click;
            }

            _isInitialized = true;
        }

        private void PART_LoadButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                string filename = openFileDialog.FileName;
                string text = File.ReadAllText(filename);
                // Splits at every comma, so "1.5, 2,3" gives three entries, and a trailing comma
                // adds an empty last entry.
                string[] arrValues = text.Split(',');
                float[] x = new float[arrValues.Count()];
                for (int i = 0; i < arrValues.Count(); ++i)
                {
                    // NumberStyles.Float allows surrounding whitespace, so " 2" parses as 2. The
                    // TryParse result is not checked, so an entry that fails, such as an empty
                    // one, leaves 0 in its slot.
                    float.TryParse(arrValues[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x[i]);
                }
                FltArray tmpFltArr = new FltArray();
                tmpFltArr.afArray = x;
                // The count always equals the array length, including any zero-filled entries.
                tmpFltArr.nCount = x.Count();
                SettingsHandler.NSSetting.SetFltArraySetting(tmpFltArr);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Label part_label = this.GetTemplateChild("PART_Label") as Label;
            if (part_label != null)
            {
                PART_Label = part_label;
            }

            Button part_LoadButton = this.GetTemplateChild("PART_LoadButton") as Button;
            if (part_LoadButton != null)
            {
                PART_LoadButton = part_LoadButton;
            }

            Initialize();
        }
    }
}
