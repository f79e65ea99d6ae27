using System.Linq;
using System.Text;
using Configurator.Base.Communication;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands.KeywordCommands;
using Configurator.Shared.Communication.Commands.StoreConfiguration;
using Configurator.Shared.Communication.Responses;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Helpers.Enums.FileManagement;
using Xunit;

namespace Configurator.Tests.ConfiguratorShared;

public class DeviceTextCommandsTests
{
    /// <summary>
    /// Replies are built from the ASCII bytes of the text.
    /// </summary>
    private static Response Text(string text) => new(Encoding.ASCII.GetBytes(text));

    [Fact]
    public void Keyword_command_is_sent_as_text_and_its_status_reply_read_back()
    {
        // Text commands are a colon-led keyword, the argument and a CR terminator.
        Assert.Equal(":cfg_keyword_enter:abc\r", Encoding.ASCII.GetString(new EnterKeywordCommand("abc").Bytes));

        var info = KeywordResponse.GetResponseValues(Text("<KEYWORD>1,1,0,0,3\r")).Value;
        Assert.True(info.IsSecured);
        Assert.False(info.IsAuthorized);
        Assert.Equal(3, info.RetryLeft);
        // All five fields are needed: two fields or an ERROR line give no value.
        Assert.True(KeywordResponse.GetResponseValues(Text("<KEYWORD>1,1\r")).HasNoValue);
        Assert.True(KeywordResponse.GetResponseValues(Text("ERROR\r")).HasNoValue);
    }

    [Fact]
    public void Parameters_go_in_batches_of_fifty_and_the_reply_gives_the_count_taken()
    {
        // 51 parameters split into a batch of 50 and a batch of 1; the lone 51st is sent as
        // id:value.
        var commands = SetParametersCommand.Create(Enumerable.Range(1, 51).Select(id => new SetParameter(id, "v"))).ToList();

        Assert.Equal([50, 1], commands.Select(c => c.ParameterCount));
        Assert.Equal(":cfg_setparam:51:v\r", Encoding.ASCII.GetString(commands[1].Bytes));
        // The reply carries the number of parameters the device took. A reply with another tag
        // fails.
        Assert.Equal("50", SetParametersResponse.GetResponseValues(Text("<SETPARAM_RESULT>50\r")).Value[0].Value);
        Assert.True(SetParametersResponse.GetResponseValues(Text("<CFG_STORE>1\r")).IsFailure);
    }

    [Fact]
    public void Read_configuration_needs_its_end_bytes_and_numeric_ids()
    {
        // Entries split on ';', and only the first ':' of each splits id from value, so "a:b"
        // stays whole.
        var values = FmbReadConfigurationResponse.GetResponseValues(Text("101:5;102:a:b\u0017\u001c\u0014\0\r")).Value;

        Assert.Equal([("101", "5"), ("102", "a:b")], values.Select(v => (v.Key, v.Value)));
        // Without the end bytes the reply gives no value, and so does a non-numeric id.
        Assert.True(FmbReadConfigurationResponse.GetResponseValues(Text("101:5;")).HasNoValue);
        Assert.True(FmbReadConfigurationResponse.GetResponseValues(Text("x:5\u0017\u001c\u0014\0\r")).HasNoValue);
    }

    [Fact]
    public void File_delete_request_is_laid_out_as_fields_and_its_ack_read_back()
    {
        var request = new FileManagement(FileManagementCommand.DeleteFile,
            [new(FileManagementRequestParameter.FullFilePath, FileManagementParameterValue<string>.Create("/a"))]);
        // The byte before the path is its length, 2.
        Assert.Equal([0, 0, 1, 2, (byte)'/', (byte)'a'], request.ToBytes());

        // The ack is two fields: the answer type and then the status code.
        static AdvancedResponse Ack(byte answerType, byte code) =>
            new(default, [0, 1, 0, answerType, 0, 2, 0, code], 0, true, []);
        Assert.True(new FileDeleteAckParser(Ack(0, 0)).GetValue().IsSuccess);
        Assert.True(new FileDeleteAckParser(Ack(0, (byte)ReturnCode.FileWasNotFound)).GetValue().IsFailure);
        // A delete ack must carry answer type 0 and code 0; any other code or answer type fails.
        Assert.True(new FileDeleteAckParser(Ack(2, 0)).GetValue().IsFailure);
    }
}
