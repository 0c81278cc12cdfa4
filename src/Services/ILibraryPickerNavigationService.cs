namespace Resonance.Services
{
    /// <summary>
    /// Joins an open picker to the caller waiting for it: the picker's page closes through it with
    /// its answer.
    /// </summary>
    public interface ILibraryPickerNavigationService
    {
        /// <summary>The source that the next <see cref="ClosePickerAsync"/> completes.</summary>
        void RegisterTaskSource(TaskCompletionSource<Models.Library.LibraryItem> tcs);

        /// <summary>Hands <paramref name="result"/> (null for none) to the caller and closes the picker.</summary>
        Task ClosePickerAsync(Models.Library.LibraryItem result);
    }
}
