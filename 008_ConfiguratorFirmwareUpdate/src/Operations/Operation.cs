/*
 * Base for device operations: each takes a link, device, timeout and cancellation token and
 * returns its own result type.
 */
using System.Threading;
using System.Threading.Tasks;

using Communication.Base.Interfaces;

namespace Configurator.Firmware.Update.Operations;

public abstract class Operation<TResult> : IOperation<TResult>
{
    public abstract Task<TResult> TryExecute(ILink link, Device device, int timeout, CancellationToken cancellationToken);
}
