/*
 * Contract for an asynchronous operation on a link and device, bounded by a timeout and a
 * cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;

namespace Configurator.Firmware.Update.Operations;

public interface IOperation<TResult>
{
    Task<TResult> TryExecute(ILink link, Device device, Int32 timeout,
        CancellationToken cancellationToken);
}
