using Configurator.Shared.Helpers.Enums.FileManagement;
using Configurator.Shared.Web;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Acknowledgement of a delete request: succeeds when the device reports Success.
/// </summary>
public sealed class FileDeleteAckParser(AdvancedResponse response)
{
    public Result GetValue()
    {
        var code = FileManagementReply.ReadReturnCode(response, (byte)FileManagementCommand.DeleteFile);
        if (code.IsFailure)
            return code;

        return code.Value == ReturnCode.Success ? Result.Ok() : Result.Fail(FileManagementReply.ErrorOf(code.Value));
    }
}
