using Acme.Localization.Enums;

namespace Acme.Localization.Interfaces
{
    /// <summary>
    /// The current language can be set directly or stepped with NextLanguage.
    /// </summary>
    public interface ILocalizationLanguage
    {
        Language CurrentLanguage { get; set; }

        void NextLanguage();
    }
}
