namespace Resonance.Features.Library
{
    /// <summary>Sent when the library's items changed, so views that list them reload.</summary>
    public class LibraryUpdatedMessage
    {
    }
}
