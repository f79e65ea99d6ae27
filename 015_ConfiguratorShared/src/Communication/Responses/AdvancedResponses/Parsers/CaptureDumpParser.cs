using System.Collections.Generic;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Helpers.Enums.FileManagement;
using Configurator.Shared.Web;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Directory listing replies of the dump files: each carries full file paths as text fields.
/// The relative path is the full path without its leading slashes.
/// </summary>
public sealed class CaptureDumpParser(List<AdvancedResponse> responses)
{
    public Result<FileDumpStructure> GetValue()
    {
        var structure = new FileDumpStructure();
        foreach (var response in responses)
        {
            var code = FileManagementReply.ReadReturnCode(response, (byte)FileManagementCommand.ListDirectory);
            if (code.IsFailure)
                return Result.Fail<FileDumpStructure>(code.Error);
            if (code.Value != ReturnCode.Success)
                return Result.Fail<FileDumpStructure>(FileManagementReply.ErrorOf(code.Value));

            var paths = FileManagementReply.ReadTexts(response.Payload, FileManagementReply.HeadLength);
            if (paths.IsFailure)
                return Result.Fail<FileDumpStructure>(paths.Error);

            structure.FilePaths.AddRange(paths.Value.ConvertAll(path => new FilePath(path, path.TrimStart('/'))));
        }

        return Result.Ok(structure);
    }
}
