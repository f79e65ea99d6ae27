/*
 * Shared constants for the update process, held in one place so that the stages use the same
 * values; the names ending in Retries are attempt counts and the others are time values.
 */
using System;

namespace Configurator.Firmware.Update;

internal static class ProcessTimeoutsRegistry
{
    /// <summary>
    /// Retry counts, not durations; these two are the only counts in the class.
    /// </summary>
    public const Int32 EnterBootmodeRetries = 4;
    public const Int32 BlueNrgGetInfoRetries = 30;
    
    public const Int32 SendHeaderTimeout = 25000;
    public const Int32 BlueNrgFinishTimeout = 10000;
    public const Int32 UpdateProcessFinishTimeout = 5000;

    public const Int32 OpenPortRetryInterval = 3000;
    public const Int32 GetDeviceInfoRetryInterval = 5000;
    public const Int32 ReadRegexTimeout = 20000;
    public const Int32 RetryTimeout = 200;
    public const Int32 EnterBootModeTimeout = 10000;
    public const Int32 QueryUpdateTimeout = 5000;
}
