/*
 * Writes and reads configuration portations as semicolon-separated ASCII text, optionally
 * gzip-compressed, and also saves raw bytes, text and password-protected zip archives of folders.
 * Both SemiColonSeparated overloads go through CreateSemicolonSeparatedConfigurationStream, which
 * formats the portation into a string, writes it to a memory buffer and then copies or gzips that
 * buffer into the target stream. Reading goes the other way: the file is opened directly or first
 * inflated into memory, then handed to DefaultDeserializer. Public methods catch exceptions, log
 * them through the shared static logger and report failure through a Result or a false return
 * instead of throwing.
 */
using System.IO.Compression;
using System.Text;
using Configurator.Core.Configuration.CustomDeserializers;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using NLog;
using DefaultDeserializer = Configurator.Core.Configuration.CustomDeserializers.DefaultDeserializer;

namespace Configurator.Core.Portation
{
    public class FileStore : IFileStore
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public Result SemiColonSeparated(ConfigurationPortation portation, string fileName, bool gzip = false)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                // The helper returns this same file stream, so both usings dispose one object, and
                // the text is fully written before Result.Ok is returned.
                using (var fileStream = File.Create(fileName))
                {
                    using (CreateSemicolonSeparatedConfigurationStream(portation, fileStream, gzip))
                    {
                        return Result.Ok();
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to save configuration to file");
                return Result.Fail(Resources.FailedToSerialize);
            }
        }

        public Result<Stream> SemiColonSeparated(ConfigurationPortation portation, bool gzip = false)
        {
            try
            {
                // The returned MemoryStream is left positioned at its end after the copy or
                // compression, so a caller must rewind it before reading, and the caller owns and
                // disposes it.
                return Result.Ok(CreateSemicolonSeparatedConfigurationStream(portation, new MemoryStream(), gzip));
            }
            catch (Exception e)
            {
                _logger.Error("Inner : {InnerException}", e.InnerException?.ToString());
                return Result.Fail<Stream>(Resources.FailedToSerialize);
            }
        }

        public Result<Core.Configuration.ConfigurationFileObject> SemiColonSeparatedDeserialize(string settingsFilePath, bool gzip = false)
        {
            try
            {
                var defaultDeserializer = new DefaultDeserializer();
                // The gzip flag must match how the file was written; a compressed file is inflated
                // fully into memory before parsing.
                if (gzip)
                {
                    using var stream = DecompressToStream(settingsFilePath);
                    return defaultDeserializer.Deserialize(stream);
                }

                using var fs = File.OpenRead(settingsFilePath);
                return defaultDeserializer.Deserialize(fs);
            }
            catch (Exception ex)
            {
                _logger.Error("Deserialize {SettingsFilePath} : {Message}", settingsFilePath, ex.Message);
                _logger.Error("Inner : {InnerException}", ex.InnerException?.ToString());
                return Result.Fail<Configuration.ConfigurationFileObject>(Resources.FailedToDeserialize);
            }
        }

        /// <summary>
        /// Zips every file under folderName, recursively, into outPathname with entry names
        /// relative to that folder; any exception is logged and reported as false.
        /// </summary>
        public bool CompressFolder(string outPathname, string password, string folderName)
        {
            try
            {
                var zipStreamOut = new ZipOutputStream(File.Create(outPathname));
                zipStreamOut.SetLevel(3); //0-9, 9 being the highest compression
                // Setting Password makes the entries written after it encrypted.
                zipStreamOut.Password = password;

                // Example: "C:\data" is 7 characters, so the offset is 8 and "C:\data\a\b.txt"
                // becomes "a\b.txt" before CleanName normalizes it; with a trailing backslash the
                // length already covers the separator.
                var folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);

                CompressFolder(folderName, zipStreamOut, folderOffset);

                zipStreamOut.IsStreamOwner = true; // Makes the Close also Close the underlying stream
                zipStreamOut.Close();
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to compress");
                return false;
            }
        }

        /// <summary>
        /// Creates any missing parent folders, then creates or overwrites the file with the given
        /// bytes.
        /// </summary>
        public Result Save(string filePath, byte[] fileBytes)
        {
            try
            {
                var directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                }

                using var fileStream = File.Create(filePath);
                fileStream.Write(fileBytes, 0, fileBytes.Length);

                return Result.Ok();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to save bytes to {Path}", filePath);
                return Result.Fail("Failed to save bytes to " + filePath);
            }
        }

        /// <summary>
        /// Text counterpart of Save that reports success as a bool; File.WriteAllText writes UTF-8
        /// by default.
        /// </summary>
        public bool Save(string filePath, StringBuilder stringBuilder)
        {
            try
            {
                var directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                }

                File.WriteAllText(filePath, stringBuilder.ToString());
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to save text");
            }

            return false;
        }

        /// <summary>
        /// Rewinds the source and gzips all of it into targetStream; leaveOpen true keeps
        /// targetStream usable after the GZipStream is disposed, and that disposal is what flushes
        /// the gzip trailer.
        /// </summary>
        public static void CompressStream(Stream sourceStream, Stream targetStream)
        {
            using (var compressionStream = new GZipStream(targetStream, CompressionMode.Compress, true))
            {
                sourceStream.Seek(0, SeekOrigin.Begin);
                sourceStream.CopyTo(compressionStream);
            }
        }

        /// <summary>
        /// Inflates the whole gzip file into a new MemoryStream that the caller owns; the stream is
        /// returned positioned at its end.
        /// </summary>
        public static Stream DecompressToStream(string fileToDecompress)
        {
            using var originalFileStream = File.OpenRead(fileToDecompress);
            using var decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress, true);
            Stream decompressedStream = new MemoryStream();

            decompressionStream.CopyTo(decompressedStream);

            return decompressedStream;
        }

        /// <summary>
        /// Writes the files of path first, then recurses depth-first into subfolders; folderOffset
        /// stays fixed so every entry name is relative to the top folder, and empty folders get no
        /// entry.
        /// </summary>
        private static void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {
            foreach (var filename in Directory.GetFiles(path))
            {
                var fi = new FileInfo(filename);

                var entryName = ZipEntry.CleanName(filename.Substring(folderOffset));
                var newEntry = new ZipEntry(entryName);
                // Date and size come from the file system before the bytes are copied into the
                // entry.
                newEntry.DateTime = fi.LastWriteTime;
                newEntry.Size = fi.Length;

                zipStream.PutNextEntry(newEntry);

                var buffer = new byte[4096];
                using (var streamReader = File.OpenRead(filename))
                {
                    StreamUtils.Copy(streamReader, zipStream, buffer);
                }

                zipStream.CloseEntry();
            }

            foreach (var folder in Directory.GetDirectories(path))
            {
                CompressFolder(folder, zipStream, folderOffset);
            }
        }

        /// <summary>
        /// Writes the formatted text as ASCII into a temporary buffer, so any non-ASCII character
        /// in a title or value is encoded as '?'.
        /// </summary>
        private static Stream CreateSemicolonSeparatedConfigurationStream(ConfigurationPortation configuration,
            Stream targetStream, bool gzip)
        {
            var semicolonSeparatedEnumerable = FormatSemicolonSeparatedConfiguration(configuration);

            using var sourceStream = new MemoryStream();
            using var streamWriter = new StreamWriter(sourceStream, Encoding.ASCII);
            streamWriter.Write(semicolonSeparatedEnumerable);
            // Flush is needed so the writer's buffered text has reached sourceStream before it is
            // copied or compressed.
            streamWriter.Flush();

            if (gzip)
            {
                CompressStream(sourceStream, targetStream);
            }
            else
            {
                // Rewind after writing; otherwise CopyTo would start at the end and copy nothing.
                sourceStream.Seek(0, SeekOrigin.Begin);
                sourceStream.CopyTo(targetStream);
            }

            // Returns the stream it was given, not a new one.
            return targetStream;
        }

        /// <summary>
        /// Builds header fields as Name:Value; pairs, then one Id:Value; pair per item in
        /// collection order; for example Title "A;B" is written as "Title:A_B;".
        /// </summary>
        private static string FormatSemicolonSeparatedConfiguration(ConfigurationPortation portation)
        {
            StringBuilder configString = new StringBuilder();
            // Colons and semicolons in the four text headers are replaced with underscores because
            // they serve as the key and field separators.
            configString.AppendFormat("ConfigurationVersion:{0};",
                portation.ConfigurationVersion.Replace(":", "_").Replace(";", "_"));
            configString.AppendFormat("HwVersion:{0};", portation.HwVersion.Replace(":", "_").Replace(";", "_"));
            configString.AppendFormat("Title:{0};", portation.Title.Replace(":", "_").Replace(";", "_"));
            configString.AppendFormat("FmType:{0};", portation.FmType.Replace(":", "_").Replace(";", "_"));
            // SpecId, Application, AppVersion and the item values are written without that
            // replacement.
            configString.Append($"SpecId:{portation.SpecId};");
            configString.Append($"Application:{portation.Application};");
            configString.AppendFormat("AppVersion:" + portation.AppVersion + ";");

            foreach (var item in portation.ConfigurationPortationItems)
            {
                configString.AppendFormat("{0}:{1};", item.Id, item.Value);
            }

            return configString.ToString();
        }
    }
}
