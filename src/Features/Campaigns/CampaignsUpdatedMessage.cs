namespace Resonance.Features.Campaigns
{
    /// <summary>Sent when the stored campaigns changed, so views that show them reload.</summary>
    public class CampaignsUpdatedMessage
    {
    }
}
