using Resonance.Models;

namespace Resonance.Services
{
    /// <summary>
    /// The store of campaigns with their sessions, scenes and channels, which the mixer plays and
    /// imports fill.
    /// </summary>
    public interface ICampaignDataService
    {
        Task<List<Campaign>> GetCampaignsAsync();

        Task AddCampaignsAsync(IEnumerable<Campaign> campaigns);

        /// <summary>Writes the campaigns back after one of them changed in place.</summary>
        Task SaveCampaignsAsync(List<Campaign> campaigns);
    }
}
