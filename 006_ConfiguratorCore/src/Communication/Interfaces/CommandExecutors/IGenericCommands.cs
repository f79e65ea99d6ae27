/*
 * General device commands: reading LvCan program numbers and sensor IDs, formatting the microSD
 * card, checking the Tsm connection, rebooting, toggling Douts on and off, reading device info and
 * login IDs, escaping transparent mode, and sending text or dynamic commands. Each call is
 * asynchronous, takes a cancellation token and returns a Result, which carries the requested value
 * when there is one.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Communication;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

public interface IGenericCommands
{
    Task<Result<List<ushort>>> OnGetLvCanProgramNumbers(CancellationToken ct);
    Task<Result> OnFormatMicroSd(CancellationToken ct);
    Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken ct);
    Task<Result> OnCheckTsmConnection(CancellationToken ct);

    /// <summary>
    /// Tries to get read device info from serial port.
    /// </summary>
    /// <param name="port"></param>
    /// <returns>Success result with device info if succeeded, fail otherwise.</returns>
    Task<Result<DeviceInfo>> OnGetDeviceInfoFromPort(string port, ConnectionType connectionType, CancellationToken ct);
    Task<Result> OnEscapeTransparentMode(CancellationToken ct);

    Task<Result> OnRebootAsyncCommand(CancellationToken ct);

    /// <summary>
    /// checkAuthorizationStatus defaults to true, so callers that must skip that check pass false
    /// explicitly; it follows ct because optional parameters must come last.
    /// </summary>
    Task<Result<DeviceInfo>> OnGetDeviceInfo(CancellationToken ct, bool checkAuthorizationStatus = true);

    Task<Result> ToggleOnDoutAsync(int id, CancellationToken ct);

    Task<Result> ToggleOffDoutAsync(int id, CancellationToken ct);

    /// <summary>
    /// Gets logined IDs.
    /// </summary>
    /// <param name="ct"></param>
    /// <returns>Logined IDs.</returns>
    Task<Result<ICollection<ulong>>> GetLoginIds(CancellationToken ct);
    /// <summary>
    /// On success the carried string may be null.
    /// </summary>
    Task<Result<string?>> OnExecuteDynamicCommand(StatusTransferArgs statusTransferArgs, CancellationToken ct);
    Task<Result> OnSendTextCommandToDeviceAsync(string command, CancellationToken ct);
}
