/*
 * Shows one setting from SettingsHandler.NSSetting, of bool, float, 32-bit integer or string type,
 * as editable text, with its minimum, maximum and default in three labels beside it. The Loaded
 * handler fills the box and the labels. The Set button or the Enter key parses the text, clamps it
 * and stores it. The Reset button stores the default. Notify rereads the stored value. After each
 * read or write, SetTextBlockColor compares the text with the stored value and sets ValueState,
 * which StateToColorConverter turns into a brush. SettingsHandler.IsMuted is shared state: while
 * it is true, SetValueToNS and ResetValueToNS return without storing anything.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZaldeNix
{
    [TemplatePart(Name = "PART_NSTextBox", Type = typeof(TextBox))]
    public partial class NahimicSettingsTextBox : SettingsUserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(NahimicSettingsTextBox));
        /// <summary>
        /// SetTextBlockColor sets it to Default, Valid or Invalid after each read or write, and
        /// StateToColorConverter maps it to a brush.
        /// </summary>
        public static readonly DependencyProperty ValueStateProperty = DependencyProperty.Register("ValueState", typeof(TextBoxValueState), typeof(NahimicSettingsTextBox));

        /// <summary>
        /// Raised at the end of SetValueToNS or ResetValueToNS with the routed arguments of the
        /// click or key press that caused it, even when the stored value did not change. It is not
        /// raised when the text fails to parse or while IsMuted is set. Unloaded clears every
        /// subscriber, so listeners must subscribe again after the control is reloaded.
        /// </summary>
        public event EventHandler ValueChanged;

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public TextBoxValueState ValueState
        {
            get { return (TextBoxValueState)GetValue(ValueStateProperty); }
            set { SetValue(ValueStateProperty, value); }
        }

        public NahimicSettingsTextBox()
            : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Passes the expert-mode flag on to SettingsUserControl; both constructors then load the
        /// control's XAML.
        /// </summary>
        public NahimicSettingsTextBox(Boolean bExpertMode)
            : base(bExpertMode)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fills the box with the stored value and the labels with the setting's traits. When
        /// IsSettingValid fails it returns before touching any part, so the box and labels keep
        /// their template contents.
        /// </summary>
        private void NahimicSettingsBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsSettingValid)
            {
                return;
            }

            // These four subscriptions are also made in OnApplyTemplate; each is dropped first so
            // that, however often both run, every handler fires once per event.
            PART_SetButton.Click -= PART_SetButton_Click;
            PART_ResetButton.Click -= PART_ResetButton_Click;
            PART_NSTextBox.KeyUp -= PART_NSTextBox_KeyUp;
            PART_NSTextBox.TextChanged -= NSTextBox_TextChanged;
            PART_SetButton.Click += PART_SetButton_Click;
            PART_ResetButton.Click += PART_ResetButton_Click;
            PART_NSTextBox.KeyUp += PART_NSTextBox_KeyUp;
            PART_NSTextBox.TextChanged += NSTextBox_TextChanged;

            // IsMuted is held true while the parts are filled, so any store path reached during
            // this step returns without writing.
            SettingsHandler.IsMuted = true;
            try
            {
                NahimicSettingsControlLib.ENahimicSettingType type;
                SettingsHandler.NSSetting.GetType(out type);
                // Each case puts the current value in the box and the traits in the labels. Bool
                // has a default but no range, and string has none of the three.
                switch (type)
                {

                    case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_BOOL:
                        System.Boolean boolValue;
                        Boolean boolDefaultValue;
                        SettingsHandler.NSSetting.GetBoolSetting(out boolValue);
                        PART_NSTextBox.Text = boolValue.ToString();
                        SettingsHandler.NSSetting.GetBoolTraits(out boolDefaultValue);
                        PART_MinTextBlock.Text = "";
                        PART_MaxTextBlock.Text = "";
                        PART_DefTextBlock.Text = "Def: " + boolDefaultValue.ToString();
                        break;

                    case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_FLOAT:
                        System.Single floatValue;
                        Single FloatDefaultValue;
                        Single FloatMinValue;
                        Single FloatMaxValue;
                        SettingsHandler.NSSetting.GetFloatSetting(out floatValue);
                        PART_NSTextBox.Text = floatValue.ToString();
                        SettingsHandler.NSSetting.GetFloatTraits(out FloatDefaultValue, out FloatMinValue, out FloatMaxValue);
                        // Labels show the raw traits in the current culture's number format. For
                        // example, a range of 0 to 1 with default 0.5 appears as Min: 0, Max: 1
                        // and Def: 0.5.
                        PART_MinTextBlock.Text = "Min: " + FloatMinValue.ToString();
                        PART_MaxTextBlock.Text = "Max: " + FloatMaxValue.ToString();
                        PART_DefTextBlock.Text = "Def: " + FloatDefaultValue.ToString();

                        break;

                    case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_INT32:
                        int intValue;
                        int intDefaultValue;
                        int intMinValue;
                        int intMaxValue;
                        SettingsHandler.NSSetting.GetLongSetting(out intValue);
                        PART_NSTextBox.Text = intValue.ToString();
                        SettingsHandler.NSSetting.GetLongTraits(out intDefaultValue, out intMinValue, out intMaxValue);
                        PART_MinTextBlock.Text = "Min: " + intMinValue.ToString();
                        PART_MaxTextBlock.Text = "Max: " + intMaxValue.ToString();
                        PART_DefTextBlock.Text = "Def: " + intDefaultValue.ToString();

                        break;

                    case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_STRING:
                        System.String stringValue;
                        SettingsHandler.NSSetting.GetStringSetting(out stringValue);
                        PART_NSTextBox.Text = stringValue;
                        PART_MinTextBlock.Text = "no Min";
                        PART_MaxTextBlock.Text = "no Max";
                        PART_DefTextBlock.Text = "no Def";
                        // For strings the three labels are hidden and the box is widened to a
                        // fixed 200 device-independent units.
                        PART_MinTextBlock.Visibility = Visibility.Collapsed;
                        PART_MaxTextBlock.Visibility = Visibility.Collapsed;
                        PART_DefTextBlock.Visibility = Visibility.Collapsed;

                        PART_NSTextBox.Width = 200.0d;
                        break;

                    default:
                        throw new Exception("Type of Settings not supported");
                }
                // The box now holds the stored value formatted the same way SetTextBlockColor
                // formats it, so the starting state is Default or Valid.
                SetTextBlockColor();
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // A COM failure while reading the setting is only written to the console. The
                // parts keep whatever was filled in before the failure, and IsMuted is still reset
                // below.
                System.Console.Out.WriteLine("Error ! Not supported settings: " + ex.Message);
            }

            SettingsHandler.IsMuted = false;
        }
        private void NahimicSettingsBaseControl_Unloaded(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Drops every ValueChanged subscriber when the control leaves the tree; the template
            // event handlers stay attached.
            ValueChanged = null;
        }

        private void NSTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Recolours on every keystroke, so text that no longer matches the stored value turns
            // Invalid at once, before it is set.
            SetTextBlockColor();
        }

        /// <summary>
        /// Stores the parsed, clamped text without reading it back, so a clamped entry keeps its
        /// typed text. With an int range of 0 to 100, typing 150 stores 100 but the box still shows
        /// 150. SetTextBlockColor marks it Invalid until Notify or another read rewrites the text.
        /// </summary>
        private void PART_SetButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                SetValueToNS(e);
                SetTextBlockColor();
            }
            catch (System.Exception ex)
            {
                // Errors rethrown by SetValueToNS, such as COM failures, end up here as a message
                // box. The text has already been put back to the stored value by then.
                MessageBox.Show("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Errors from ResetValueToNS, for example COM failures, surface as a message box; nothing
        /// on this path rewrites the text.
        /// </summary>
        private void PART_ResetButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ResetValueToNS(e);
                SetTextBlockColor();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Enter acts as Set followed by a read-back, so on success the box ends up showing the
        /// stored form of the value rather than what was typed.
        /// </summary>
        private void PART_NSTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking the key as handled stops the bubbling KeyUp from reaching handlers on
                // parent elements.
                e.Handled = true;

                try
                {
                    SetValueToNS(e);
                    // Marked valid before the value is read back; GetValueFromNS then rewrites the
                    // text in its stored form, for example a clamped number, and the recolour sets
                    // the state that the stored value calls for.
                    ValueState = TextBoxValueState.ValueState_Valid;
                    GetValueFromNS();
                    SetTextBlockColor();
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show("Error: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Override of the base notification hook. eSetting is not read; the control rereads its
        /// own setting and recolours.
        /// </summary>
        public override void Notify(NahimicSettingsControlLib.ENahimicSetting eSetting)
        {
            if (!IsSettingValid)
            {
                return;
            }
            GetValueFromNS();
            SetTextBlockColor();
        }

        /// <summary>
        /// True only when a setting is attached and its type is one of the four this control can
        /// show. The type is queried from the setting again on each access.
        /// </summary>
        private Boolean IsSettingValid
        {
            get
            {
                if (null == SettingsHandler.NSSetting)
                {
                    return false;
                }

                NahimicSettingsControlLib.ENahimicSettingType type;
                SettingsHandler.NSSetting.GetType(out type);

                if ((type != NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_BOOL)
                &&  (type != NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_FLOAT)
                &&  (type != NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_INT32)
                &&  (type != NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_STRING))
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Rewrites the box with the stored value formatted by ToString, which is also the form
        /// SetTextBlockColor compares against. Each write is wrapped in IsMuted so that the store
        /// paths return without writing while it runs. An unknown type or a missing box leaves the
        /// text unchanged.
        /// </summary>
        private void GetValueFromNS()
        {
            if (!IsSettingValid)
            {
                return;
            }

            NahimicSettingsControlLib.ENahimicSettingType type;
            SettingsHandler.NSSetting.GetType(out type);
            switch (type)
            {

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_BOOL:
                    System.Boolean boolValue;
                    SettingsHandler.NSSetting.GetBoolSetting(out boolValue);
                    if (null != PART_NSTextBox)
                    {
                        SettingsHandler.IsMuted = true;
                        PART_NSTextBox.Text = boolValue.ToString();
                        SettingsHandler.IsMuted = false;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_FLOAT:
                    System.Single floatValue;
                    SettingsHandler.NSSetting.GetFloatSetting(out floatValue);
                    if (null != PART_NSTextBox)
                    {
                        SettingsHandler.IsMuted = true;
                        PART_NSTextBox.Text = floatValue.ToString();
                        SettingsHandler.IsMuted = false;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_INT32:
                    int intValue;
                    SettingsHandler.NSSetting.GetLongSetting(out intValue);
                    if (null != PART_NSTextBox)
                    {
                        SettingsHandler.IsMuted = true;
                        PART_NSTextBox.Text = intValue.ToString();
                        SettingsHandler.IsMuted = false;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_STRING:
                    System.String stringValue;
                    SettingsHandler.NSSetting.GetStringSetting(out stringValue);
                    if (null != PART_NSTextBox)
                    {
                        SettingsHandler.IsMuted = true;
                        PART_NSTextBox.Text = stringValue;
                        SettingsHandler.IsMuted = false;
                    }
                    break;

                default:
                    return;
            }
        }
        /// <summary>
        /// Parses the box text for the setting's type, clamps numbers into the range from the
        /// traits, and stores the result only when it differs from the current value. On a parse
        /// error it restores the stored text, shows a message and returns without raising
        /// ValueChanged. Any other error is rethrown to the caller after the same restore.
        /// </summary>
        private void SetValueToNS(RoutedEventArgs e)
        {
            // Returns at once while a read-back holds IsMuted, so filling the box never writes the
            // value back.
            if (SettingsHandler.IsMuted)
            {
                return;
            }

            NahimicSettingsControlLib.ENahimicSettingType type;
            SettingsHandler.NSSetting.GetType(out type);
            switch (type)
            {

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_BOOL:
                    System.Boolean boolCurrentValue;
                    SettingsHandler.NSSetting.GetBoolSetting(out boolCurrentValue);
                    try
                    {
                        // Boolean.Parse accepts True or False in any letter case and with
                        // surrounding white space; anything else throws FormatException. Typing
                        // true stores True, but the text stays true, so after a Set click the box
                        // shows Invalid until the value is read back.
                        Boolean boolNewValue = Boolean.Parse(PART_NSTextBox.Text);
                        if (boolCurrentValue != boolNewValue)
                        {
                            SettingsHandler.NSSetting.SetBoolSetting(boolNewValue);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        PART_NSTextBox.Text = boolCurrentValue.ToString();

                        if ((ex is System.FormatException) || (ex is System.OverflowException))
                        {
                            MessageBox.Show("Invalid Value (" + ex.Message + ") !");
                            return;
                        }
                        throw;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_FLOAT:
                    System.Single floatCurrentValue;
                    SettingsHandler.NSSetting.GetFloatSetting(out floatCurrentValue);
                    try
                    {
                        Single floatDefaultValue;
                        Single floatMinValue;
                        Single floatMaxValue;
                        SettingsHandler.NSSetting.GetFloatTraits(out floatDefaultValue, out floatMinValue, out floatMaxValue);


                        // Single.Parse uses the current culture, so the decimal separator must
                        // match the one floatCurrentValue.ToString produces. The clamp takes the
                        // lesser of the value and the maximum, then the greater of that and the
                        // minimum. With a range of 0 to 1, 1.7 becomes 1 and -0.2 becomes 0.
                        System.Single FloatNewValue = System.Single.Parse(PART_NSTextBox.Text);
                        FloatNewValue = Math.Min(FloatNewValue, floatMaxValue);
                        FloatNewValue = Math.Max(FloatNewValue, floatMinValue);
                        // Exact float comparison; writing back an identical value is skipped.
                        if (floatCurrentValue != FloatNewValue)
                        {
                            SettingsHandler.NSSetting.SetFloatSetting(FloatNewValue);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        PART_NSTextBox.Text = floatCurrentValue.ToString();

                        if ((ex is System.FormatException) || (ex is System.OverflowException))
                        {
                            MessageBox.Show("Invalid Value (" + ex.Message + ") !");
                            return;
                        }
                        throw;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_INT32:
                    int intCurrentValue;
                    SettingsHandler.NSSetting.GetLongSetting(out intCurrentValue);
                    try
                    {
                        int intDefaultValue;
                        int intMinValue;
                        int intMaxValue;
                        SettingsHandler.NSSetting.GetLongTraits(out intDefaultValue, out intMinValue, out intMaxValue);

                        // int.Parse throws FormatException for text such as 12.5 and
                        // OverflowException for values outside the int range such as 3000000000;
                        // both are reported and reverted below. The result is clamped the same way
                        // as floats, so 150 with a range of 0 to 100 stores 100.
                        int intNewValue = int.Parse(PART_NSTextBox.Text);
                        intNewValue = Math.Min(intNewValue, intMaxValue);
                        intNewValue = Math.Max(intNewValue, intMinValue);
                        if (intCurrentValue != intNewValue)
                        {
                            SettingsHandler.NSSetting.SetLongSetting(intNewValue);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        PART_NSTextBox.Text = intCurrentValue.ToString();

                        if ((ex is System.FormatException) || (ex is System.OverflowException))
                        {
                            MessageBox.Show("Invalid Value (" + ex.Message + ") !");
                            return;
                        }
                        throw;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_STRING:
                    System.String stringCurrentValue;
                    SettingsHandler.NSSetting.GetStringSetting(out stringCurrentValue);
                    try
                    {
                        // Strings are stored as typed, with no parsing or clamping; text equal to
                        // the current value is not written again.
                        System.String stringNewValue = PART_NSTextBox.Text;
                        if (stringCurrentValue != stringNewValue)
                        {
                            SettingsHandler.NSSetting.SetStringSetting(stringNewValue);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        PART_NSTextBox.Text = stringCurrentValue;

                        if ((ex is System.FormatException) || (ex is System.OverflowException))
                        {
                            MessageBox.Show("Invalid Value (" + ex.Message + ") !");
                            return;
                        }
                        throw;
                    }
                    break;
            }
            // Reached after every case in the switch, whether or not a write happened.
            if (null != ValueChanged)
            {
                ValueChanged(this, e);
			}
        }

        /// <summary>
        /// Puts the default back. Bool, float and int take it from their traits, and a string
        /// setting is set to the empty string; a write happens only when the value differs. The box
        /// text is left as it was, so with a stored 70 and a default of 50, the box keeps 70 and
        /// turns Invalid after a reset until the value is read back.
        /// </summary>
        private void ResetValueToNS(System.Windows.RoutedEventArgs e)
        {
            if (SettingsHandler.IsMuted)
            {
                return;
            }

            NahimicSettingsControlLib.ENahimicSettingType type;
            SettingsHandler.NSSetting.GetType(out type);
            switch (type)
            {

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_BOOL:
                    System.Boolean boolCurrentValue;
                    Boolean boolDefaultValue;
                    SettingsHandler.NSSetting.GetBoolSetting(out boolCurrentValue);
                    SettingsHandler.NSSetting.GetBoolTraits(out boolDefaultValue);
                    if (boolCurrentValue != boolDefaultValue)
                    {
                        SettingsHandler.NSSetting.SetBoolSetting(boolDefaultValue);
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_FLOAT:
                    System.Single floatCurrentValue;
                    Single floatDefaultValue;
                    Single floatMinValue;
                    Single floatMaxValue;
                    SettingsHandler.NSSetting.GetFloatSetting(out floatCurrentValue);
                    SettingsHandler.NSSetting.GetFloatTraits(out floatDefaultValue, out floatMinValue, out floatMaxValue);


                    if (floatCurrentValue != floatDefaultValue)
                    {
                        SettingsHandler.NSSetting.SetFloatSetting(floatDefaultValue);
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_INT32:
                    int intCurrentValue;
                    SettingsHandler.NSSetting.GetLongSetting(out intCurrentValue);
                    int intDefaultValue;
                    int intMinValue;
                    int intMaxValue;
                    SettingsHandler.NSSetting.GetLongTraits(out intDefaultValue, out intMinValue, out intMaxValue);

                    if (intCurrentValue != intDefaultValue)
                    {
                        SettingsHandler.NSSetting.SetLongSetting(intDefaultValue);
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_STRING:
                    // The empty string is used as the string default, matching the Default check
                    // in SetTextBlockColor.
                    System.String stringNewValue = "";
                    System.String stringCurrentValue;
                    SettingsHandler.NSSetting.GetStringSetting(out stringCurrentValue);
                    if (stringCurrentValue != stringNewValue)
                    {
                        SettingsHandler.NSSetting.SetStringSetting(stringNewValue);
                    }
                    break;
            }
            if (null != ValueChanged)
            {
                ValueChanged(this, e);
			}
        }

        /// <summary>
        /// Derives ValueState from the box text, the stored value and the default. Text that
        /// differs from the stored value formatted by ToString is Invalid; otherwise the state is
        /// Default when the stored value equals the default and Valid when it does not. For an int
        /// with default 40 and stored 40, the text 40 gives Default, typing 41 gives Invalid, and
        /// after 41 is stored the state becomes Valid.
        /// </summary>
        private void SetTextBlockColor()
        {
            if (!IsSettingValid)
            {
                return;
            }

            NahimicSettingsControlLib.ENahimicSettingType type;
            SettingsHandler.NSSetting.GetType(out type);
            switch (type)
            {

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_BOOL:
                    System.Boolean boolCurrentValue;
                    Boolean boolDefaultValue;
                    SettingsHandler.NSSetting.GetBoolSetting(out boolCurrentValue);
                    SettingsHandler.NSSetting.GetBoolTraits(out boolDefaultValue);
                    if (PART_NSTextBox.Text == boolCurrentValue.ToString())
                    {
                        if (boolCurrentValue == boolDefaultValue)
                        {
                            ValueState = TextBoxValueState.ValueState_Default;
                        }
                        else
                        {
                            ValueState = TextBoxValueState.ValueState_Valid;
                        }
                    }
                    else
                    {
                        ValueState = TextBoxValueState.ValueState_Invalid;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_FLOAT:
                    System.Single floatCurrentValue;
                    Single floatDefaultValue;
                    Single floatMinValue;
                    Single floatMaxValue;
                    SettingsHandler.NSSetting.GetFloatSetting(out floatCurrentValue);
                    SettingsHandler.NSSetting.GetFloatTraits(out floatDefaultValue, out floatMinValue, out floatMaxValue);
                    // The match is on text, not on number, so in a culture that uses a dot, 0.50
                    // typed for a stored 0.5 counts as Invalid.
                    if (PART_NSTextBox.Text == floatCurrentValue.ToString())
                    {
                        if (floatCurrentValue == floatDefaultValue)
                        {
                            ValueState = TextBoxValueState.ValueState_Default;
                        }
                        else
                        {
                            ValueState = TextBoxValueState.ValueState_Valid;
                        }
                    }
                    else
                    {
                        ValueState = TextBoxValueState.ValueState_Invalid;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_INT32:
                    int intCurrentValue;
                    int intDefaultValue;
                    int intMinValue;
                    int intMaxValue;
                    SettingsHandler.NSSetting.GetLongSetting(out intCurrentValue);
                    SettingsHandler.NSSetting.GetLongTraits(out intDefaultValue, out intMinValue, out intMaxValue);
                    if (PART_NSTextBox.Text == intCurrentValue.ToString())
                    {
                        if (intCurrentValue == intDefaultValue)
                        {
                            ValueState = TextBoxValueState.ValueState_Default;
                        }
                        else
                        {
                            ValueState = TextBoxValueState.ValueState_Valid;
                        }
                    }
                    else
                    {
                        ValueState = TextBoxValueState.ValueState_Invalid;
                    }
                    break;

                case NahimicSettingsControlLib.ENahimicSettingType.NSSTYPE_STRING:
                    // String settings have no traits here, so an empty stored string counts as the
                    // default.
                    System.String stringDefaultValue = "";
                    System.String stringCurrentValue;
                    SettingsHandler.NSSetting.GetStringSetting(out stringCurrentValue);
                    if (PART_NSTextBox.Text == stringCurrentValue)
                    {
                        if (stringCurrentValue == stringDefaultValue)
                        {
                            ValueState = TextBoxValueState.ValueState_Default;
                        }
                        else
                        {
                            ValueState = TextBoxValueState.ValueState_Valid;
                        }
                    }
                    else
                    {
                        ValueState = TextBoxValueState.ValueState_Invalid;
                    }
                    break;

                default:
                    return;
            }
        }

        #region NSTextBox Template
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

            // Each named template part replaces the matching field when found. A part that is
            // missing, or of another type so that the cast yields null, leaves the field as it
            // was.
            TextBox part_NSTextBox = GetTemplateChild("PART_NSTextBox") as TextBox;
            if (part_NSTextBox != null)
            {
                this.PART_NSTextBox = part_NSTextBox;
            }

            Button part_SetButton = GetTemplateChild("PART_SetButton") as Button;
            if (part_SetButton != null)
            {
                this.PART_SetButton = part_SetButton;
            }

            Button part_ResetButton = GetTemplateChild("PART_ResetButton") as Button;
            if (part_ResetButton != null)
            {
                this.PART_ResetButton = part_ResetButton;
            }

            TextBlock part_MinTextBlock = GetTemplateChild("PART_MinTextBlock") as TextBlock;
            if (part_MinTextBlock != null)
            {
                this.PART_MinTextBlock = part_MinTextBlock;
            }

            TextBlock part_MaxTextBlock = GetTemplateChild("PART_MaxTextBlock") as TextBlock;
            if (part_MaxTextBlock != null)
            {
                this.PART_MaxTextBlock = part_MaxTextBlock;
            }

            TextBlock part_DefTextBlock = GetTemplateChild("PART_DefTextBlock") as TextBlock;
            if (part_DefTextBlock != null)
            {
                this.PART_DefTextBlock = part_DefTextBlock;
            }

            // These subscriptions run on every template application and replace those made in the
            // Loaded handler.
            PART_SetButton.Click -= PART_SetButton_Click;
            PART_ResetButton.Click -= PART_ResetButton_Click;
            PART_NSTextBox.KeyUp -= PART_NSTextBox_KeyUp;
            PART_NSTextBox.TextChanged -= NSTextBox_TextChanged;
            PART_SetButton.Click += PART_SetButton_Click;
            PART_ResetButton.Click += PART_ResetButton_Click;
            PART_NSTextBox.KeyUp += PART_NSTextBox_KeyUp;
            PART_NSTextBox.TextChanged += NSTextBox_TextChanged;
        }
        #endregion
    }
}
