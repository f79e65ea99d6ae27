using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Conventions;
using Xunit;

namespace Configurator.Tests.ConfiguratorShared;

public class CommandFactoryTests
{
    [Fact]
    public void Builds_a_command_only_from_its_protocol_version_or_feature_and_numbers_only_built_ones()
    {
        var factory = new CommandFactory();
        factory.UpdateProtocolVersion(new Version(0, 0));

        // On protocol 0.0 without the status-protocol feature, this command cannot be built.
        Assert.True(factory.CreateCommand(CommandId.GetFtFirmwareInfo).HasNoValue);
        var first = factory.CreateCommand(CommandId.HistoryReadRequest, [7]).Value;

        factory.UpdateStatusProtocolFeatures(StatusProtocolFeatures.StatusProtocol10Commands);
        Assert.Equal(ResponseId.GetFtFirmwareInfoReply, factory.CreateCommand(CommandId.GetFtFirmwareInfo).Value.ExpectedResponseId);

        factory.UpdateStatusProtocolFeatures(StatusProtocolFeatures.None);
        // Version 0.1 alone is enough to build it again once the feature is cleared.
        factory.UpdateProtocolVersion(new Version(0, 1));
        var third = factory.CreateCommand(CommandId.GetFtFirmwareInfo).Value;

        // Request ids count only built commands: the refused attempt took none, so the three built
        // ones get 1, 2 and 3.
        Assert.Equal([0, 0, 0, 1], first.RequestId);
        Assert.Equal([0, 0, 0, 3], third.RequestId);
        Assert.Equal([0, 1], first.PayloadLength);
        // Frame length: protocol id, 4-byte request id, command id, 2-byte payload length, the
        // 1-byte payload and 2 trailing bytes.
        Assert.Equal(first.ProtocolId.Length + 4 + first.CommandId.Length + 2 + 1 + 2, first.Bytes.Length);
    }

    [Fact]
    public void Builds_the_commands_the_fmb_managers_send_on_protocol_0_0_with_the_reply_they_read()
    {
        var factory = new CommandFactory();
        factory.UpdateProtocolVersion(new Version(0, 0));

        Assert.Equal(ResponseId.StatusInfoShort, factory.CreateCommand(CommandId.GetStatusInfo, [0, 1]).Value.ExpectedResponseId);
        Assert.Equal(ResponseId.SendFileManagementAck, factory.CreateCommand(CommandId.SendFileManagement, [1]).Value.ExpectedResponseId);
        // Not every command is available on 0.0.
        Assert.True(factory.CreateCommand(CommandId.GetFmsStatus).HasNoValue);
    }

    [Fact]
    public void Refuses_a_payload_longer_than_the_length_field()
    {
        // 65536 bytes cannot fit the 2-byte length field, so nothing is built.
        Assert.True(new CommandFactory().CreateCommand(CommandId.HistoryReadRequest, new byte[ushort.MaxValue + 1]).HasNoValue);
    }
}
