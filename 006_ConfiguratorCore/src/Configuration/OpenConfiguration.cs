using Configurator.Core.Configuration.CustomDeserializers;
using Configurator.Shared.Helpers;
using Configurator.Shared.Web;
using NLog;

namespace Configurator.Core.Configuration
{
    /// <summary>
    /// Opens configuration files as FileStore writes them: gzip-compressed semicolon-separated text.
    /// </summary>
    public class OpenConfiguration : IOpenConfiguration
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IXmlHelper _xmlHelper;

        public OpenConfiguration(IXmlHelper xmlHelper)
        {
            _xmlHelper = xmlHelper;
        }

        public Result<List<ParameterObject>> GetParameters(string configurationFilePath) =>
            ToParameters(GetConfiguration(configurationFilePath));

        public Result<List<ParameterObject>> GetParameters(Stream configurationStream, string fileName) =>
            ToParameters(GetConfiguration(configurationStream, fileName));

        public Result<ConfigurationFileObject> GetConfiguration(string configurationFilePath) =>
            Logged(_xmlHelper.DecompressAndCustomDeserialize(configurationFilePath, new DefaultDeserializer()), configurationFilePath);

        public Result<ConfigurationFileObject> GetConfiguration(Stream configurationStream, string fileName) =>
            Logged(_xmlHelper.DecompressAndCustomDeserialize(configurationStream, new DefaultDeserializer()), fileName);

        private static Result<ConfigurationFileObject> Logged(Result<ConfigurationFileObject> result, string fileName)
        {
            if (result.IsFailure)
            {
                Log.Error("Failed to open configuration {FileName}: {Error}", fileName, result.Error);
            }

            return result;
        }

        private static Result<List<ParameterObject>> ToParameters(Result<ConfigurationFileObject> result) =>
            result.IsSuccess
                ? Result.Ok(result.Value.ParameterObjects)
                : Result.Fail<List<ParameterObject>>(result.Error);
    }
}
