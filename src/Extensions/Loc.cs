using Resonance.Services;

namespace Resonance.Extensions
{
    /// <summary>XAML markup for a text in the app's language: <c>{loc:Loc Key=Name}</c>.</summary>
    [ContentProperty(nameof(Key))]
    public class Loc : IMarkupExtension<string>
    {
        /// <summary>The resource key of the text.</summary>
        public string Key { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider) => LocalizationService.Instance[Key];

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
