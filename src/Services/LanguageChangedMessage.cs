namespace Resonance.Services
{
    /// <summary>
    /// Message broadcast when the application language changes.
    /// </summary>
    public class LanguageChangedMessage
    {
    }
}
