/*
 * A radio button type that adds nothing to RadioButton's own behaviour.
 */
using System.Windows.Controls;

namespace ZaldeNix.ProfileControls
{
    public class ProfileRadioButton : RadioButton
    {
    }
}
