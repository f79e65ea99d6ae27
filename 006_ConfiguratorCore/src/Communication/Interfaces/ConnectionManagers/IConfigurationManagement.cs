using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Communication;
using Configurator.Shared.Device;
using Configurator.Shared.Exceptions;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers
{
    /// <summary>
    /// Management for device configuration related commands.
    /// </summary>
    public interface IConfigurationManagement
    {
        /// <summary>
        /// Gets the device configuration.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="NotEnoughPermissionsException">In case if the keyword permission is not readReadWidely</exception>
        /// <exception cref="NoDeviceConnectionException">In case if there is no active Connection</exception>
        Task<Result<List<ResponseValueT<string, string>>>> ReadConfigurationAsync(CancellationToken ct);

        /// <summary>
        /// Stores provided device configuration.
        /// </summary>
        /// <param name="changedParameters"></param>
        /// <param name="deviceFeatures"></param>
        /// <returns></returns>
        /// <exception cref="NotEnoughPermissionsException">In case if the keyword permission is not ReadWrite</exception>
        /// <exception cref="NoDeviceConnectionException">In case if there is no active Connection</exception>
        Task<Result> StoreConfigurationAsync(List<ParameterObjectWithType> changedParameters, IDeviceFeatures deviceFeatures, CancellationToken ct);

        /// <summary>
        /// Resets device configuration to defaults.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="NotEnoughPermissionsException">In case if the keyword permission is not ReadWrite</exception>
        /// <exception cref="NoDeviceConnectionException">In case if there is no active Connection</exception>
        Task<Result> ResetToDefaultAsync(CancellationToken ct);
    }
}
