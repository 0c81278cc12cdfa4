using System.Text.Json;
using Resonance.Models;

namespace Resonance.Services
{
    /// <summary>Keeps the campaigns as one JSON file in the app data folder, like the library's store.</summary>
    public class CampaignDataService : ICampaignDataService
    {
        private readonly SemaphoreSlim _lock = new(1, 1);

        public Task<List<Campaign>> GetCampaignsAsync() => UpdateAsync(null);

        public Task AddCampaignsAsync(IEnumerable<Campaign> campaigns) => UpdateAsync(stored => stored.Concat(campaigns).ToList());

        public Task SaveCampaignsAsync(List<Campaign> campaigns) => UpdateAsync(_ => campaigns);

        // Reads the campaigns and, given a change, writes what it returns, under one lock.
        private async Task<List<Campaign>> UpdateAsync(Func<List<Campaign>, List<Campaign>> change)
        {
            string path = Path.Combine(FileSystem.AppDataDirectory, "campaigns.json");
            await _lock.WaitAsync();
            try
            {
                List<Campaign> stored = File.Exists(path) ? JsonSerializer.Deserialize<List<Campaign>>(await File.ReadAllTextAsync(path)) : new();
                if (change == null) return stored;
                stored = change(stored);
                await File.WriteAllTextAsync(path, JsonSerializer.Serialize(stored));
                return stored;
            }
            finally { _lock.Release(); }
        }
    }
}
