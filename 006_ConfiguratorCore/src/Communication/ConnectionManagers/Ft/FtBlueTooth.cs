/*
 * Implements the Bluetooth command interface for FT devices with every member throwing
 * NotImplementedException. No Bluetooth operation can be carried out through this type. None of
 * the methods is marked async, so the exception is thrown at the call itself, before any Task
 * exists. A caller therefore sees it directly rather than as a failed Result or a faulted task.
 * The exception message is whatever CommonFt.GetCurrentMemberName returns when called inside that
 * member.
 */
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication;
using Configurator.Shared.Web;
using Configurator.FtCommon;

namespace Configurator.Core.Communication.ConnectionManagers.Ft
{
    /// <summary>
    /// Holds no state and keeps no reference to a link, so none of its members sends anything to a
    /// device.
    /// </summary>
    internal class FtBlueTooth : IBluetoothCommands
    {
        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken)
        {
            // Throws before reading the token, so a cancellation already requested makes no
            // difference.
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken)
        {
            // The address argument is not read.
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken)
        {
            // The PIN argument is not read.
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken)
        {
            // Takes the address as bytes, unlike the string address used by the pairing members,
            // but it is not read either.
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken)
        {
            // The address argument is not read, and no pairing state is changed.
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken)
        {
            // Scan start and stop both throw, so GetScanState has no state here to report.
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        /// <inheritdoc/>
        public Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }
    }
}
