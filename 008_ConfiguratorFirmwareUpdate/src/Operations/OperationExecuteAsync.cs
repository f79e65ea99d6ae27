/*
 * Extension that lets a link run any operation by forwarding its arguments to the operation's
 * TryExecute, with the timeout defaulting to -1.
 */
using System.Threading;
using System.Threading.Tasks;

using Communication.Base.Interfaces;

namespace Configurator.Firmware.Update.Operations;

public static class OperationExecuteAsync
{
    public static async Task<TResult> ExecuteAsync<TResult>(this ILink link, Device device, IOperation<TResult> operation, int timeout = -1, CancellationToken cancellationToken = default) =>
        await operation.TryExecute(link, device, timeout, cancellationToken);
}
