namespace Acme.Localization.Enums
{
    public enum Language
    {
        /// <summary>
        /// English is the only value and the default, 0.
        /// </summary>
        English
    }
}
