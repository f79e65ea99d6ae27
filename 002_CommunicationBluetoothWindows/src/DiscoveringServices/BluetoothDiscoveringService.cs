using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Communication.Base.DiscoveringServices;
using Configurator.Logging.Base;

namespace Communication.Bluetooth.Windows.DiscoveringServices
{
    /// <summary>
    /// Same simple name as its base, so the base is written with its full global name to avoid
    /// resolving to itself.
    /// </summary>
    public sealed class BluetoothDiscoveringService : global::Communication.Base.DiscoveringServices.BluetoothDiscoveringService
    {
        public BluetoothDiscoveringService(ILoggerFactory loggerFactory)
            : base(loggerFactory)
        {
        }

        protected override BluetoothClient CreateBluetoothClient()
        {
            return new BluetoothClient();
        }

        /// <summary>
        /// Enabled when a radio is on; a radio that cannot be queried (no Bluetooth service) is off.
        /// </summary>
        protected override bool IsEnabledCore()
        {
            try { return BluetoothRadio.Default?.Mode is RadioMode.Connectable or RadioMode.Discoverable; }
            catch (Exception) { return false; }
        }
    }
}
