/*
 * Declares file input and output returning Result wrappers: semicolon-separated export of a
 * ConfigurationPortation to a named file or a returned Stream, reading such a file back into a
 * ConfigurationFileObject, folder compression with a password, and saving bytes or text.
 */
#region Using Directives

using Configurator.Core.Configuration;
using Configurator.Shared.Web;
using System.IO;
using System.Text;

#endregion

namespace Configurator.Core.Portation;

/// <summary>
///     Defines methods for saving files in different formats.
/// </summary>
public interface IFileStore
{
    Result SemiColonSeparated(ConfigurationPortation portation, string fileName, bool gzip = false);

    Result<Stream> SemiColonSeparated(ConfigurationPortation portation, bool gzip = false);

    Result<ConfigurationFileObject> SemiColonSeparatedDeserialize(string settingsFilePath, bool gzip = false);

    bool CompressFolder(string outPathname, string password, string folderName);

    Result Save(string filePath, byte[] fileBytes);

    /// <summary>
    /// Unlike the byte overload, this reports success only as a bool, with no Result detail.
    /// </summary>
    bool Save(string filePath, StringBuilder stringBuilder);
}
