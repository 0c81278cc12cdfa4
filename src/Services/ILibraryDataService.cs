using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>The store of tracks and spells, one source for the tours, imports and views.</summary>
    public interface ILibraryDataService
    {
        Task<List<int>> GetItemIdsAsync(Type itemType);

        Task<List<T>> GetItemsAsync<T>() where T : LibraryItem;

        /// <summary>Stores the item; a new one (Id 0) gets the next id.</summary>
        Task SaveItemAsync<T>(T item) where T : LibraryItem;

        Task DeleteItemAsync<T>(T item) where T : LibraryItem;

        /// <summary>Moves every item of the type filed under <paramref name="from"/> to <paramref name="to"/>.</summary>
        Task RenameCategoryAsync(Type itemType, string from, string to);
    }
}
