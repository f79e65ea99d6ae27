/*
 * Mutable holder for one status transfer command: a CommandId request, two ResponseId values for
 * the ack and nack replies, optional raw payload bytes and an integer response timeout.
 */
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Shared.Communication.Models;

public class StatusTransferArgs
{
    public CommandId RequestId { get; set; }
    public ResponseId ResponseAckId { get; set; }
    public ResponseId ResponseNackId { get; set; }
    public byte[]? PayloadBytes { get; set; }

    public int ResponseTimeout { get; set; }
}
