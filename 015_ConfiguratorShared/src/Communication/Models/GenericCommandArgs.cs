/*
 * Plain mutable holder for one generic command: optional string request and response identifiers,
 * an optional text payload and an integer timeout.
 */
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Shared.Communication.Models;

public class GenericCommandArgs
{
    public string? RequestId { get; set; }
    public string? ResponseAckId { get; set; }
    public string? ResponseNackId { get; set; }

    public string? Payload { get; set; }

    public int Timeout { get; set; }
}
