using System.Linq;
using Configurator.Base.Functional;
using Configurator.Shared.Helpers.Enums.FileManagement;
using Configurator.Shared.Web;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Acknowledgement of a download request for a certificate slot: the path of the file in the
/// slot, or an empty path when the device has none.
/// </summary>
public sealed class CertificateExistanceInDeviceParser(AdvancedResponse response)
{
    public Result<string> GetValue()
    {
        var code = FileManagementReply.ReadReturnCode(response, (byte)FileManagementCommand.DownloadFile);
        if (code.IsFailure)
            return Result.Fail<string>(code.Error);
        if (code.Value == ReturnCode.FileWasNotFound)
            return Result.Ok(string.Empty);
        if (code.Value != ReturnCode.Success)
            return Result.Fail<string>(FileManagementReply.ErrorOf(code.Value));

        return FileManagementReply.ReadTexts(response.Payload, FileManagementReply.HeadLength)
            .OnSuccess(texts => texts.FirstOrDefault() ?? string.Empty);
    }
}
