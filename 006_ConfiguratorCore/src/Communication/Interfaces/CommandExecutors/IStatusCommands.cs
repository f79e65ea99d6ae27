/*
 * Declares the status command set: resetting the received and sent SMS and data counters, reading
 * the internal status, reading one extended status group at a time, reading IO, Obd and Lvcan
 * status lists, reading one status parameter, and reading SIM security status. All calls are
 * asynchronous and wrapped in Result. The reset calls return no payload.
 */
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Conventions;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors
{
    public interface IStatusCommands
    {
        Task<Result> OnResetReceivedSms(CancellationToken cancellationToken);
        Task<Result> OnResetSentSms(CancellationToken cancellationToken);
        Task<Result> OnResetReceivedData(CancellationToken cancellationToken);
        Task<Result> OnResetSentData(CancellationToken cancellationToken);

        Task<Result<CommonDeviceStatus>> OnGetInternalStatusAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Only the group named by extendedStatusDataGroup is requested, and the result has the
        /// same CommonDeviceStatus shape as the internal status.
        /// </summary>
        Task<Result<CommonDeviceStatus>> OnGetExtendedStatusGroupAsync(
            ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken);

        /// <summary>
        /// Each list entry pairs a uint key with its StatusData, and the Obd and Lvcan reads below
        /// return the same shape.
        /// </summary>
        Task<Result<List<ResponseValueT<uint, StatusData>>>> OnGetIoStatus(
            CancellationToken cancellationToken);

        Task<Result<List<ResponseValueT<uint, StatusData>>>> OnGetObdStatus(
            CancellationToken cancellationToken);

        Task<Result<List<ResponseValueT<uint, StatusData>>>> OnGetLvcanStatus(
            CancellationToken cancellationToken);
        /// <summary>
        /// Reads one entry by its ushort id instead of a whole list.
        /// </summary>
        Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameter(ushort parameterId, CancellationToken cancellationToken);
        Task<Result<SimSecurityStatus>> GetSimSecurityStatusAsync(CancellationToken cancellationToken);
    }
}
