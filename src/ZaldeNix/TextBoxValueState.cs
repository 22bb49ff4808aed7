/*
 * Names three states for a text box's value: default, valid and invalid.
 */
namespace ZaldeNix
{
    public enum TextBoxValueState
    {
        ValueState_Default,
        ValueState_Valid,
        ValueState_Invalid,
    }
}
