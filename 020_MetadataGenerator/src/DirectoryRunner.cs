/*
 * Walks a directory tree, validating each file the loader recognises before recursing into the
 * subdirectories. The loader, validator and report writer are shared by every level of the
 * recursion.
 */
using MetadataGenerator.Helpers;
using NLog;
using System.IO;

namespace MetadataGenerator
{
    public class DirectoryRunner
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly IFilesLoader _filesLoader;
        private readonly IValidator _validator;
        private readonly IReportWriter _reportWriter;

        public DirectoryRunner(IFilesLoader filesLoader, IValidator validator, IReportWriter reportWriter)
        {
            _filesLoader = filesLoader;
            _validator = validator;
            _reportWriter = reportWriter;
        }

        public void AnalyseDir(string path, bool isSubfolder = false)
        {
            foreach (var file in _filesLoader.FilterFilesFromDirectory(path))
            {
                // Files in nested directories are classified with isSubfolder set to true. A null
                // type skips the file without validation.
                var type = _filesLoader.GetObjectType(file, isSubfolder);
                if (type == null)
                {
                    continue;
                }

                _validator.Validate(type, file);
                logger.Debug(() => $"Analysing file `{file}`.");
            }
            // GetDirectories returns only the immediate children, and the recursive call supplies
            // the depth.
            var directories = Directory.GetDirectories(path);
            logger.Info($"Directories in {path}: {directories.Length}");
            foreach (var dir in directories)
            {
                AnalyseDir(dir, true);
            }
            // WriteAll runs at the end of every call, nested ones included, so a root with two
            // leaf subdirectories writes three times.
            _reportWriter.WriteAll();
        }
    }
}
