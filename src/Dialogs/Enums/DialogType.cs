/*
 * Dialog kinds; only a telephone dialog is defined here.
 */
namespace Dialogs.Enums
{
    public enum DialogType
    {
        Telephone
    }
}
