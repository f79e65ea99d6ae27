/*
 * Serves the FT connection's generic commands through IGenericCommandManagement.
 * SendTextCommandToDeviceAsync is the only member that reaches the device: it forwards the command
 * and token to the shared FtConnectionContext and returns the context's Result unchanged. Every
 * other member throws NotImplementedException with a message taken from
 * CommonFt.GetCurrentMemberName, so callers get an exception rather than a failed Result from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Shared.Communication.Models;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Communication.ConnectionManagers.Ft
{
    internal class FtGenericCommands : IGenericCommandManagement
    {
        /// <summary>
        /// This is the context through which text commands reach the device. It is set once in the
        /// constructor and never null after that.
        /// </summary>
        private readonly FtConnectionContext _connectionContext;

        public FtGenericCommands(FtConnectionContext connectionContext)
        {
            // A null context throws ArgumentNullException naming the parameter, so the failure
            // happens at construction rather than on the first command.
            ArgumentNullException.ThrowIfNull(connectionContext);
            _connectionContext = connectionContext;
        }

        public Task<Result> CheckTsmConnection(CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<string>> ExecuteDynamicCommand(StatusTransferArgs statusTransferArgs, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result> ExitBlueNrgTransparentMode(CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result> FormatMicroSd(IDeviceFeatures deviceFeatures, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<ICollection<ulong>>> GetLogInIds(CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<List<ushort>>> GetLvCanProgramNumbers(CancellationToken token)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result> Reboot(CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result> ToggleOffDout(int id, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result> ToggleOnDout(int id, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <summary>
        /// The command string is not checked here, so its content, emptiness or null handling is
        /// left entirely to the context; success or failure comes back as the context reports it.
        /// </summary>
        public async Task<Result> SendTextCommandToDeviceAsync(string command, CancellationToken ct) =>
            await _connectionContext.SendTextCommandToDeviceAsync(command, ct);
    }
}
