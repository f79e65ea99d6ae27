/*
 * Extends ILink with a read that selects a response by protocol and command identifiers, and a
 * write that sends a whole command object, reporting the outcome as a Result instead of a bool.
 */
using Configurator.Base;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Web;
using System.Threading;
using System.Threading.Tasks;

namespace Communication.Base.Interfaces;

public interface IStpLink : ILink
{
	Task<Maybe<Response>> ReadAsync(byte[] protocolId, byte[] commandId, CancellationToken ct);

	Task<Result> FmbWriteAsync(ICommand command, CancellationToken ct);
}
