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
    }
}
