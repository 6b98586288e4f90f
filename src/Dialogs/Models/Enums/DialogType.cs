namespace Dialogs.Models.Enums
{
    public enum DialogType
    {
        Telephone
    }
}
