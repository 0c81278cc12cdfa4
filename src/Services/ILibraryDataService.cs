using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>
    /// The library's store of tracks and spells, behind an interface so the tours, imports and
    /// views share one source of items.
    /// </summary>
    public interface ILibraryDataService
    {
        /// <summary>The ids of every stored item of <paramref name="itemType"/>.</summary>
        Task<List<int>> GetItemIdsAsync(Type itemType);

        /// <summary>Every stored item of type <typeparamref name="T"/>.</summary>
        Task<List<T>> GetItemsAsync<T>() where T : LibraryItem;

        /// <summary>Stores <paramref name="item"/>; a new item (Id 0) gets the next free id.</summary>
        Task SaveItemAsync<T>(T item) where T : LibraryItem;

        Task DeleteItemAsync<T>(T item) where T : LibraryItem;

        /// <summary>Moves every item of <paramref name="itemType"/> filed under <paramref name="from"/> to <paramref name="to"/>.</summary>
        Task RenameCategoryAsync(Type itemType, string from, string to);
    }
}
