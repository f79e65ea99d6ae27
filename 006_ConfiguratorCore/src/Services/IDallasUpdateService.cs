/*
 * Starts a cancellable update process and stops it through a separate call.
 */
#region Using Directives

using System.Threading;

#endregion

namespace Configurator.Core.Services;

public interface IDallasUpdateService
{
    void StartUpdating(CancellationToken ct);

    void StopUpdating();
}
