using System.Globalization;
using System.Resources;
using CommunityToolkit.Mvvm.Messaging;

namespace Resonance.Services
{
    /// <summary>Gives every text in the chosen language; a change is broadcast.</summary>
    public class LocalizationService
    {
        private const string FallbackLanguage = "en";

        private static readonly ResourceManager Resources =
            new ResourceManager("Resonance.Resources.Strings.AppResources", typeof(LocalizationService).Assembly);

        /// <summary>The languages that ship texts, by two-letter code, with their names.</summary>
        public static IReadOnlyDictionary<string, string> SupportedLanguages { get; } = new Dictionary<string, string>
        {
            ["en"] = "English",
            ["fr"] = "Français"
        };

        /// <summary>One instance for the whole app, so XAML and services agree on the language.</summary>
        public static LocalizationService Instance { get; } = new LocalizationService();

        private string _language;

        private LocalizationService()
        {
            // Starts in the device's language when texts exist for it.
            string device = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            _language = SupportedLanguages.ContainsKey(device) ? device : FallbackLanguage;
        }

        /// <summary>The active two-letter language code; a change is broadcast.</summary>
        public string Language
        {
            get => _language;
            set
            {
                if (_language == value) return;
                _language = value;
                WeakReferenceMessenger.Default.Send(new LanguageChangedMessage());
            }
        }

        /// <summary>The text of <paramref name="key"/> in the active language.</summary>
        public string this[string key] => GetString(key, Language);

        /// <summary>The text of the key in the language, else in English, else the key.</summary>
        public static string GetString(string key, string language)
        {
            CultureInfo culture = SupportedLanguages.ContainsKey(language)
                ? CultureInfo.GetCultureInfo(language)
                : CultureInfo.InvariantCulture;
            return Resources.GetString(key, culture) ?? key;
        }
    }
}
