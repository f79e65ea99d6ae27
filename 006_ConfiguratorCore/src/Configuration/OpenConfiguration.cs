using System.IO.Compression;
using Configurator.Core.Configuration.CustomDeserializers;
using Configurator.Core.Portation;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using NLog;

namespace Configurator.Core.Configuration
{
    /// <summary>
    /// Opens configuration files as FileStore writes them: gzip-compressed semicolon-separated text.
    /// </summary>
    public class OpenConfiguration : IOpenConfiguration
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IFileStore _fileStore;

        public OpenConfiguration(IFileStore fileStore)
        {
            _fileStore = fileStore;
        }

        public Result<List<ParameterObject>> GetParameters(string configurationFilePath) =>
            ToParameters(GetConfiguration(configurationFilePath));

        public Result<List<ParameterObject>> GetParameters(Stream configurationStream, string fileName) =>
            ToParameters(GetConfiguration(configurationStream, fileName));

        /// <summary>
        /// The file store decompresses the file before deserializing it.
        /// </summary>
        public Result<ConfigurationFileObject> GetConfiguration(string configurationFilePath) =>
            _fileStore.SemiColonSeparatedDeserialize(configurationFilePath, gzip: true);

        public Result<ConfigurationFileObject> GetConfiguration(Stream configurationStream, string fileName)
        {
            try
            {
                // leaveOpen keeps the caller's stream usable. GZipStream cannot seek, so the input
                // must already be at the start of the gzip data.
                using var decompressed = new GZipStream(configurationStream, CompressionMode.Decompress, leaveOpen: true);
                return new DefaultDeserializer().Deserialize(decompressed);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to open configuration {FileName}", fileName);
                return Result.Fail<ConfigurationFileObject>(Resources.FailedToDeserialize);
            }
        }

        /// <summary>
        /// A failure keeps the original error.
        /// </summary>
        private static Result<List<ParameterObject>> ToParameters(Result<ConfigurationFileObject> result) =>
            result.IsSuccess
                ? Result.Ok(result.Value.ParameterObjects)
                : Result.Fail<List<ParameterObject>>(result.Error);
    }
}
