/*
 * Offers per-port acquire and release calls through one shared instance reached via Default, keyed
 * by the trimmed port name. Both calls reject a null or blank name with a warning. For any other
 * name, Acquire returns true and Release returns, each only logging a warning and holding or
 * freeing nothing.
 */
using System;
using System.Threading.Tasks;
using NLog;

namespace CommunicationWrapper;

public sealed class Locks
{
    private static ILogger logger = LogManager.GetCurrentClassLogger();
    private static Locks _default;

    public static Locks Default => _default ??= new Locks();

    private Locks()
    {
    }

    public bool Acquire(string port, int waitTimeout = -1)
    {
        logger.Debug(() => $"Acquire(port: \"{port}\", waitTimeout: {waitTimeout} ms.");

        var sanitizedPort = SanitizePortName(port);
        if (sanitizedPort == null)
        {
            logger.Warn($"Invalid port name (must not be blank): \"{port}\"");
            return false;
        }

        logger.Warn("Acquire - disabled");
        return true;
    }

    /// <summary>
    /// Calls Default.Acquire up to count times with no wait, pausing one second after each refusal;
    /// a count of zero or less returns false without trying. Example: count 3 with every attempt
    /// refused returns false after about three seconds.
    /// </summary>
    public async Task<bool> AcquirePortLockTimes(string portName, int count)
    {
        var isPortSuccessfullyTaken = false;
        for (int i = 0; i < count; ++i)
        {
            if (!Default.Acquire(portName, waitTimeout: 0))
            {
                await Task.Delay(1000).ConfigureAwait(false);
                continue;
            }

            isPortSuccessfullyTaken = true;
            break;
        }

        return isPortSuccessfullyTaken;
    }

    public void Release(string port)
    {
        logger.Info("Release(port \"" + port + "\")");

        var sanitizedPort = SanitizePortName(port);
        if (sanitizedPort == null)
        {
            logger.Warn($"Invalid port name (must not be blank): \"{port}\"");
            return;
        }

        logger.Warn("Release - disabled");
    }

    private static string SanitizePortName(string port)
    {
        if (string.IsNullOrWhiteSpace(port))
        {
            return null;
        }

        return port.Trim();
    }
}
