/*
 * Port connections tied to a hub connection id: connecting and disconnecting are asynchronous and
 * cancellable, and one disconnect overload identifies its target by hub connection id alone.
 */
#region Using Directives

using Configurator.Shared.Models;
using Configurator.Shared.Web;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Data;

#endregion

namespace Configurator.Core.Services.PortTracking;

public interface IPortManager
{
    Task<Result> ConnectAsync(string portName, string hubConnectionId, CancellationToken ct);

    Task<Result> DisconnectAsync(string portName, string hubConnectionId, CancellationToken ct);
    
    Task<Result> DisconnectAsync(string hubConnectionId, CancellationToken ct);

    /// <summary>
    /// A port's debug output can be redirected to a named file and later stopped.
    /// </summary>
    Result RedirectDebugPortLog(string portName, string fileName);

    Result StopDebugPortLog(string portName);
}
