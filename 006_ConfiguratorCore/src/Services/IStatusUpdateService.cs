/*
 * Controls status updates: start and stop calls without tokens, plus cancellable asynchronous
 * calls that translate the current status and trigger an update.
 */
#region Using Directives

using Configurator.Shared.Web;
using Configurator.StaticResources;
using Google.Protobuf.Collections;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Models.FELayout;
using Tms.Protobuf;

#endregion

namespace Configurator.Core.Services;

public interface IStatusUpdateService
{
    void StartUpdating();

    void StopUpdating();

    Task TranslateCurrentStatusAsync(CancellationToken ct);

    Task TriggerStatusUpdateAsync(CancellationToken ct);
}
