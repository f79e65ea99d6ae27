/*
 * Validates file uploads in a multipart form request against an allowed extension list.
 * ValidateFormFile demands exactly one file and unwraps it. ValidateFormFiles checks the content
 * type, an optional exact file count, and each file name's extension, and returns the first
 * failure as a localized message.
 */
using System.Collections.Generic;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Http;
using Configurator.StaticResources;
using System.Linq;

namespace Configurator.Core.Helpers;

public static class RequestHelpers
{
    public static Result<IFormFile> ValidateFormFile(HttpRequest request, List<string> allowedExtensions)
    {
        Result<List<IFormFile>> formFilesResult = ValidateFormFiles(request, allowedExtensions, 1);

        // ValidateFormFiles has already required exactly one file, so Single cannot throw here.
        return formFilesResult.IsFailure
            ? Result.Fail<IFormFile>(formFilesResult.Error)
            : Result.Ok(formFilesResult.Value.Single());
    }

    public static Result<List<IFormFile>> ValidateFormFiles(HttpRequest request, List<string> allowedExtensions,
        int expectedFileCount = 0)
    {
        if (!request.HasFormContentType)
        {
            return Result.Fail<List<IFormFile>>(Resources.RequestIsNotMultipartFormData);
        }

        var filesCollection = request.Form.Files;

        // An expectedFileCount of 0 or less disables the count check. A form with no files then
        // passes, because the extension check has nothing to reject.
        if (expectedFileCount > 0 && filesCollection.Count != expectedFileCount)
        {
            return Result.Fail<List<IFormFile>>(string.Format(Resources.ExpectedFileInTheRequestPayloadActualFilesFmt1,
                expectedFileCount, filesCollection.Count));
        }

        if (filesCollection.Select(formFile => formFile.FileName)
            .Any(fileName => !ContainsAllowedExtension(fileName, allowedExtensions)))
        {
            return Result.Fail<List<IFormFile>>(string.Format(Resources.InvalidFileTypeFormat,
                string.Join(", ", allowedExtensions)));
        }

        return Result.Ok(filesCollection.ToList());
    }

    private static bool ContainsAllowedExtension(string filename, IEnumerable<string> allowedExtensions)
    {
        // Matching is a case-sensitive suffix test on the whole file name: with ".json" allowed,
        // "a.JSON" is rejected. An empty allowed list rejects every file.
        return allowedExtensions.Any(filename.EndsWith);
    }
}
