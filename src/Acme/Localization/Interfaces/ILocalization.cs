namespace Acme.Localization.Interfaces
{
    public interface ILocalization
    {
        /// <summary>
        /// Looks up localized text by its key.
        /// </summary>
        string Get(string key);
    }
}
