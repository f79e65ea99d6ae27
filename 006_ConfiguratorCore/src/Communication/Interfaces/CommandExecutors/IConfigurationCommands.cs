using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;
using Configurator.Shared.Configuration;
using Configurator.Core.Portation;
using System.IO;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

/// <summary>
/// Reading, storing and exporting device configuration.
/// </summary>
public interface IConfigurationCommands
{
    /// <summary>
    /// Reads configurable parameters with values from device.
    /// </summary>
    /// <returns>Collection of count 2 where first element is ID and second is Value (both are string)</returns>

    Task<Result<List<ResponseValueT<string, string>>>> OnReadConfigurationAsyncCommand(CancellationToken cancellationToken);

    /// <summary>
    /// Stores configuration to device.
    /// </summary>
    /// <returns>Is stored.</returns>
    Task<Result> OnStoreConfigurationAsyncCommand(List<ParameterObjectWithType> changedParameters, CancellationToken cancellationToken);

    /// <summary>
    /// Resets device configuration to default values.
    /// </summary>
    Task<Result> OnResetToDefaultAsyncCommand(CancellationToken token);

    /// <summary>
    /// Stores configuration to json data file to PC at given <paramref name="filePath"/>.
    /// </summary>
    Task<Result> OnStoreConfigurationToFileAsync(Dictionary<int, string> currentValues, ConfigurationPortation portation, string filePath, ConfigurationPasswordIds configurationPasswords, CancellationToken cancellationToken);

    /// <summary>
    /// Same export as the file variant but written to a stream, and it takes no cancellation token.
    /// </summary>
    Task<Result<Stream>> OnStoreConfigurationToStreamAsync(Dictionary<int, string> currentValues, ConfigurationPortation portation, ConfigurationPasswordIds configurationPasswords);
}
