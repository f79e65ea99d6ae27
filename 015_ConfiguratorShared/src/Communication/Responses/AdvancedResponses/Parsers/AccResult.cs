namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Accelerometer samples taken from one moment on, 25 a second.
/// </summary>
public class AccResult
{
    public DateTime DateTime { get; set; }

    public List<AccCoordinate> AccCoordinates { get; set; } = new();
}

public record AccCoordinate(short X, short Y, short Z);
