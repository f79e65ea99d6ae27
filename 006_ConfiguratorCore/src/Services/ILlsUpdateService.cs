/*
 * Same start and stop shape: starting takes a CancellationToken, stopping takes none.
 */
#region Using Directives

using System.Threading;

#endregion

namespace Configurator.Core.Services;

public interface ILlsUpdateService
{
    void StartUpdating(CancellationToken ct);

    void StopUpdating();
}
