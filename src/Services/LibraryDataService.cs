/*
 * Stores library items as one JSON list per type. Every read and write goes through one helper
 * that reloads the file under a single lock shared by all types. Reads pass no change and skip the
 * write; saves, deletes and renames load the list, change it in memory and write all of it back.
 */
using System.Text.Json;
using Resonance.Models.Library;

namespace Resonance.Services
{
    /// <summary>Keeps each item type as one JSON file in the app data folder.</summary>
    public class LibraryDataService : ILibraryDataService
    {
        private readonly SemaphoreSlim _lock = new(1, 1);

        public async Task<List<int>> GetItemIdsAsync(Type itemType) =>
            (await UpdateAsync(itemType, null)).Select(item => item.Id).ToList();

        public async Task<List<T>> GetItemsAsync<T>() where T : LibraryItem =>
            (await UpdateAsync(typeof(T), null)).Cast<T>().ToList();

        public Task SaveItemAsync<T>(T item) where T : LibraryItem => UpdateAsync(typeof(T), items =>
        {
            int index = items.FindIndex(stored => stored.Id == item.Id);
            // Only an existing nonzero id replaces the stored item in place.
            if (index >= 0 && item.Id != 0)
            {
                items[index] = item;
                return;
            }
            // A new item takes one more than the largest stored id, or 1 when none are stored:
            // stored ids 1, 2 and 5 give 6. A nonzero id that is not found is appended unchanged.
            if (item.Id == 0) item.Id = items.Select(stored => stored.Id).DefaultIfEmpty().Max() + 1;
            items.Add(item);
        });

        public Task DeleteItemAsync<T>(T item) where T : LibraryItem =>
            UpdateAsync(typeof(T), items => items.RemoveAll(stored => stored.Id == item.Id));

        public Task RenameCategoryAsync(Type itemType, string from, string to) => UpdateAsync(itemType, items =>
        {
            // Only categories equal to from in an ordinal comparison are moved.
            foreach (LibraryItem item in items.Where(item => item.Category == from)) item.Category = to;
        });

        // Reads the items and applies and writes a change under one lock.
        private async Task<List<LibraryItem>> UpdateAsync(Type itemType, Action<List<LibraryItem>> change)
        {
            // Track items, for example, go to library-tracks.json.
            string path = Path.Combine(FileSystem.AppDataDirectory, $"library-{itemType.Name.ToLowerInvariant()}s.json");
            await _lock.WaitAsync();
            try
            {
                // Deserialized as a list of the concrete type, so each item comes back with its
                // own members.
                List<LibraryItem> items = !File.Exists(path) ? new() :
                    ((System.Collections.IEnumerable)JsonSerializer.Deserialize(await File.ReadAllTextAsync(path), typeof(List<>).MakeGenericType(itemType))).Cast<LibraryItem>().ToList();
                if (change == null) return items;
                change(items);
                // As objects, so each item is written with its own type's members.
                await File.WriteAllTextAsync(path, JsonSerializer.Serialize(items.Cast<object>()));
                return items;
            }
            finally { _lock.Release(); }
        }
    }
}
