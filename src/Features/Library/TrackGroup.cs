using System.Collections.ObjectModel;
using Resonance.Models;
using Resonance.Models.Library;

namespace Resonance.Features.Library;

/// <summary>
/// A group of tracks with a name header, used for grouped library views.
/// Extends ObservableCollection so Track items are directly enumerable.
/// </summary>
public class TrackGroup : ObservableCollection<Track>
{
    /// <summary>
    /// Read-only after construction, so a group's heading never changes; regroup by creating a new
    /// TrackGroup.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Starts empty; tracks added afterwards raise change notifications to bound views.
    /// </summary>
    public TrackGroup(string name)
    {
        Name = name;
    }
}
