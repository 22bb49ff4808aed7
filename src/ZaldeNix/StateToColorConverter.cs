/*
 * Turns a TextBoxValueState into the brush a binding displays: lime green for Default, green for
 * Valid and red for any other state.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ZaldeNix
{
    public class StateToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not the enum, including null, throws instead of falling back to a
            // colour.
            if (!(value is TextBoxValueState))
            {
                throw new InvalidOperationException("The target must be a TextBoxValueState");
            }

            TextBoxValueState state = (TextBoxValueState)value;

            if (state == TextBoxValueState.ValueState_Default)
            {
                return Brushes.LimeGreen;
            }
            else if (state == TextBoxValueState.ValueState_Valid)
            {
                return Brushes.Green;
            }
            else
            {
                return Brushes.Red;
            }
        }

        /// <summary>
        /// One-way only: converting a brush back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
