/*
 * Declares status management calls: internal and extended status reads, SIM security status, IO,
 * Obd and Lvcan status lists, a single status parameter, resets of the sent and received data and
 * SMS counters, and the UART boot mode status. Each call is asynchronous and returns Result. The
 * reset calls carry no payload.
 */
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Conventions;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

public interface IStatusManagement
{
    Task<Result<CommonDeviceStatus>> GetInternalDeviceStatusAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Reads one extended status group, selected by extendedStatusDataGroup, into a
    /// CommonDeviceStatus.
    /// </summary>
    Task<Result<CommonDeviceStatus>> GetExtendedDeviceStatusAsync(
            ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken);

    Task<Result<SimSecurityStatus>> GetSimSecurityStatusAsync(CancellationToken cancellationToken);
    Task<Result<List<ResponseValueT<uint, StatusData>>>> GetIoDeviceStatus(CancellationToken cancellationToken);
    Task<Result<List<ResponseValueT<uint, StatusData>>>> GetObdDeviceStatus(CancellationToken cancellationToken);
    Task<Result<List<ResponseValueT<uint, StatusData>>>> GetLvcanDeviceStatus(CancellationToken cancellationToken);
    /// <summary>
    /// Each status entry pairs a uint key with StatusData, even though the parameter id passed in
    /// is a ushort.
    /// </summary>
    Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameter(ushort parameterId, CancellationToken cancellationToken);
    Task<Result> ResetSentData(CancellationToken cancellationToken);
    Task<Result> ResetReceivedData(CancellationToken token);
    Task<Result> ResetSentSms(CancellationToken token);
    Task<Result> ResetReceivedSms(CancellationToken token);
    /// <summary>
    /// Returns the UART boot mode as a UartBootModeStatusType inside Result.
    /// </summary>
    Task<Result<UartBootModeStatusType>> GetUartBootModeStatus(CancellationToken cancellationToken);
}
