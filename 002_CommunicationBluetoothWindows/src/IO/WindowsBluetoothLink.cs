/*
 * Fills in the Windows side of a Bluetooth link by overriding the base link's hooks: one creates a
 * new BluetoothClient, the other connects a given client to an endpoint after checking both
 * arguments.
 */
using System.Runtime.Versioning;
using Communication.Base.IO;
using Configurator.Logging.Base;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using Ensure = EnsureThat.EnsureArg6;

namespace Communication.Bluetooth.Windows.IO
{
    [SupportedOSPlatform("windows")]
    public sealed class WindowsBluetoothLink : BluetoothLink
    {
        public WindowsBluetoothLink(ILoggerFactory loggerFactory)
            : base(loggerFactory)
        {
        }

        protected override BluetoothClient CreateBluetoothClient()
        {
            return new BluetoothClient();
        }

        protected override void ConnectBluetoothClientTo(BluetoothClient bluetoothClient, BluetoothEndPoint endpoint)
        {
            // A null client or endpoint throws here, so no connection attempt is made.
            Ensure.IsNotNull(bluetoothClient, null, nameof(bluetoothClient));
            Ensure.IsNotNull(endpoint, null, nameof(endpoint));

            bluetoothClient.Connect(endpoint);
        }
    }
}
