using Resonance.Models;

namespace Resonance.Services
{
    /// <summary>The store of campaigns, which imports fill and the mixer plays.</summary>
    public interface ICampaignDataService
    {
        Task<List<Campaign>> GetCampaignsAsync();

        Task AddCampaignsAsync(IEnumerable<Campaign> campaigns);

        /// <summary>Writes the campaigns back after one changed in place.</summary>
        Task SaveCampaignsAsync(List<Campaign> campaigns);
    }
}
