using Configurator.Shared.Communication.Models;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers
{
    /// <summary>
    /// Commands that do not belong to any other manager in IConnectionManager.
    /// </summary>
    public interface IGenericCommandManagement
    {
        Task<Result> FormatMicroSd(IDeviceFeatures deviceFeatures, CancellationToken ct);
        /// <summary>
        /// Returns raw sensor id bytes for the given sensor type, and callers parse them.
        /// </summary>
        Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken ct);
        /// <summary>
        /// id selects the digital output to switch on or off.
        /// </summary>
        Task<Result> ToggleOnDout(int id,CancellationToken ct);
        Task<Result> ToggleOffDout(int id, CancellationToken ct);
        Task<Result> Reboot(CancellationToken ct);
        /// <summary>
        /// Ids are parsed into ulong values by ILogInListResponseParser.
        /// </summary>
        Task<Result<ICollection<ulong>>> GetLogInIds(CancellationToken ct);
        Task<Result<List<ushort>>> GetLvCanProgramNumbers(CancellationToken token);
        Task<Result> CheckTsmConnection(CancellationToken ct);
        /// <summary>
        /// Leaves the BlueNRG transparent mode so normal command traffic can resume.
        /// </summary>
        Task<Result> ExitBlueNrgTransparentMode(CancellationToken ct);

        /// <summary>
        /// Executes dynamic command with provided totalLength, mainId and offset.
        /// </summary>
        /// <param name="statusTransferArgs"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<Result<string>> ExecuteDynamicCommand(StatusTransferArgs statusTransferArgs, CancellationToken ct);

        /// <summary>
        /// Sends custom text command to device.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<Result> SendTextCommandToDeviceAsync(string command, CancellationToken ct);
    }
}
