namespace Configurator.Shared.Options;

/// <summary>
/// Configuration options for the session management.
/// </summary>
public class SessionOptions
{
    /// <summary>
    /// Maximum number of concurrently active sessions.
    /// </summary>
    public int MaxConcurrentSessions { get; init; } = 1;

    /// <summary>
    /// Maximum duration of idle session in minutes.
    /// If no user's activity was registered within this period, the session will be expired.
    /// </summary>
    public int MaxSessionDurationMinutes { get; init; } = 45;

    /// <summary>
    /// Time interval between session expiration checks in minutes.
    /// </summary>
    public int SessionExpirationCheckIntervalMinutes { get; init; } = 30;
}
