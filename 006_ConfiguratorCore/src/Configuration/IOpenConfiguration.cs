/*
 * Reads configuration either from a file path or from a stream with a file name. It returns either
 * the parameter list or the whole ConfigurationFileObject, each wrapped in Result.
 */
using Configurator.Shared.Web;

namespace Configurator.Core.Configuration
{
    public interface IOpenConfiguration
    {
        Result<List<ParameterObject>> GetParameters(string configurationFilePath);

        Result<List<ParameterObject>> GetParameters(
            Stream configurationStream,
            string fileName);
        Result<ConfigurationFileObject> GetConfiguration(string configurationFilePath);

        Result<ConfigurationFileObject> GetConfiguration(
                Stream configurationStream,
                string fileName);
    }
}
