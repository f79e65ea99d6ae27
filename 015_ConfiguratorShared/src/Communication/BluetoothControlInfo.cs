/*
 * Result types for parsed Bluetooth control replies. The abstract base carries the command and
 * subcommand numbers. Each subclass adds the payload of one reply kind: a success flag, a
 * scan-running flag, a pairing state code, or a list of devices. BluetoothControlResponse chooses
 * which subclass to build from the numbers it reads.
 */
using System.Collections.Generic;

namespace Configurator.Shared.Communication
{
    public abstract class BluetoothControlInfo
    {
        protected BluetoothControlInfo(int cmd, int subcmd)
        {
            Cmd = cmd;
            Subcmd = subcmd;
        }

        public int Cmd { get; set; }
        public int Subcmd { get; set; }
    }

    public class BluetoothControlInfoDefault : BluetoothControlInfo
    {
        public BluetoothControlInfoDefault(int cmd, int subcmd, bool success) : base(cmd, subcmd)
        {
            Success = success;
        }

        public bool Success { get; set; }
    }

    public class BluetoothControlInfoScanState : BluetoothControlInfo
    {
        public BluetoothControlInfoScanState(int cmd, int subcmd, bool running) : base(cmd, subcmd)
        {
            Running = running;
        }

        public bool Running { get; set; }
    }
    
    public class BluetoothControlInfoPairingState : BluetoothControlInfo
    {
        // States the pairing loop acts on; 0 is pairing still in progress.
        public const int NEED_CONFIRMATION = 1;
        public const int PAIRED = 2;
        public const int ABORTED = 3;

        public BluetoothControlInfoPairingState(int cmd, int subcmd, int state) : base(cmd, subcmd)
        {
            State = state;
        }

        public int State { get; set; }
    }
    
    public class BluetoothControlInfoDevList : BluetoothControlInfo
    {
        /// <summary>
        /// Maps each device address to its display name. The constructor starts it empty, so a list
        /// reply with no usable addresses yields an empty dictionary rather than null.
        /// </summary>
        public Dictionary<string, string> List { get; set; }

        public BluetoothControlInfoDevList(int cmd, int subcmd) : base(cmd, subcmd)
        {
            List = new Dictionary<string, string>();
        }
    }
}
