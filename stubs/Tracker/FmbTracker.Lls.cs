// Stands in for the fuel level sensors (LLS) wired to an FMB tracker: each sensor's status id
// reads the levels given with --lls in turn, one every LlsSeconds as a tank is filled, and then
// stays at the last; the status replies report the reading of the moment.
using Configurator.Base.Converters;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The levels each sensor reads in turn, by status id.
    /// </summary>
    public Dictionary<ushort, ushort[]> LlsLevels { get; } = new();

    public int LlsSeconds { get; set; } = 10;

    private readonly DateTime _llsStarted = DateTime.UtcNow;

    /// <summary>
    /// Puts each sensor's reading of the moment among the status values (a 2-byte value).
    /// </summary>
    public void ReadLlsSensors()
    {
        var step = (int)((DateTime.UtcNow - _llsStarted).TotalSeconds / LlsSeconds);
        foreach (var (id, levels) in LlsLevels)
            StatusValues[id] = (2, EndianBitConverter.Big.GetBytes(levels[Math.Min(step, levels.Length - 1)]));
    }
}
