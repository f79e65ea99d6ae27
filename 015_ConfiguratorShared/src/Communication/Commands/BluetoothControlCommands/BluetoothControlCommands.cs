using System;
using System.Text;
using Configurator.Base.Communication.Commands;

namespace Configurator.Shared.Communication.Commands.BluetoothControlCommands;

/// <summary>
/// Members are cast to int and sent as the subcommand number after group 0, so the declaration
/// order is the wire value.
/// </summary>
public enum BtScan
{
    StopScan,           /// <summary> Stop scanning procedure </summary>
    StartScan,          /// <summary> Start scanning procedure </summary>
    GetScanState,       /// <summary> Get scanning procedure state </summary>
    EnableDiscoverable, /// <summary> Enable Discoverable flag </summary>

    // The names other parts read for the same subcommands.
    GetState = GetScanState,
    StartWithDiscoverable = EnableDiscoverable,
}

/// <summary>
/// Pairing subcommands go out under group 2; the declaration order sets the wire numbers.
/// </summary>
public enum BtPair
{
    GetPairingStatus,  /// <summary> Get pairing status </summary>
    StartPairingByAddress,  /// <summary> Start pairing procedure by device address </summary>
    EnterPin,               /// <summary> Enter pairing PIN </summary> 

    // The names other parts read for the same subcommands.
    GetState = GetPairingStatus,
    StartPairing = StartPairingByAddress,
}

/// <summary>
/// Channel control subcommands go out under group 1; the declaration order sets the wire numbers.
/// </summary>
public enum BtCtrl
{
    GetDiscovered,      /// <summary> Get discovered channel status list </summary>
    GetPaired,          /// <summary> Get paired channel status list </summary>
    ClearAllPaired,     /// <summary> Clear all paired list </summary>
    ClearPairedByAddress,   /// <summary> Remove specified device from the paired list by the device address </summary>

    // The names other parts read for the same subcommands.
    DiscoveredList = GetDiscovered,
    PairedList = GetPaired,
    ClearPairedList = ClearAllPaired,
    ClearPaired = ClearPairedByAddress,
}

/// <summary>
/// ASCII text command for Bluetooth scan, pairing and channel control, always ending in a carriage
/// return.
/// </summary>
public sealed class BluetoothControlCommand : ICommand
{
    private readonly byte[] _bytes;

    private BluetoothControlCommand(byte[] bytes)
    {
        _bytes = bytes;
    }

    public static BluetoothControlCommand Create(BtScan subcmd, string? parameter = null)
    {
        if (string.IsNullOrEmpty(parameter))
        {
            // EnableDiscoverable needs a value, so it fails here rather than sending a command
            // without one.
            if (subcmd == BtScan.EnableDiscoverable)
            {
                throw new ArgumentNullException(nameof(parameter), "Value can't be null");
            }
            
            // For example, StartScan with no parameter gives ":cfg_btcmd:0,1\r".
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:0,{(int)subcmd}\r"));
        }
        else
        {
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:0,{(int)subcmd},{parameter}\r"));
        }
    }

    /// <summary>
    /// Same layout under group 1; ClearPairedByAddress requires the device address as its
    /// parameter.
    /// </summary>
    public static BluetoothControlCommand Create(BtCtrl subcmd, string? parameter = null)
    {
        if (string.IsNullOrEmpty(parameter))
        {
            if (subcmd == BtCtrl.ClearPairedByAddress)
            {
                throw new ArgumentNullException(nameof(parameter), "Value can't be null");
            }
            
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:1,{(int)subcmd}\r"));
        }
        else
        {
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:1,{(int)subcmd},{parameter}\r"));
        }
    }

    /// <summary>
    /// Same layout under group 2; pairing by address and PIN entry both require a parameter, the
    /// status query does not.
    /// </summary>
    public static BluetoothControlCommand Create(BtPair subcmd, string? parameter = null)
    {
        if (string.IsNullOrEmpty(parameter))
        {
            if (subcmd == BtPair.StartPairingByAddress)
            {
                throw new ArgumentNullException(nameof(parameter), "Value can't be null");
            }
            
            if (subcmd == BtPair.EnterPin)
            {
                throw new ArgumentNullException(nameof(parameter), "Value can't be null");
            }
            
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:2,{(int)subcmd}\r"));
        }
        else
        {
            // The parameter is inserted unescaped, so a comma or carriage return inside it changes
            // the command.
            return new BluetoothControlCommand(Encoding.ASCII.GetBytes($":cfg_btcmd:2,{(int)subcmd},{parameter}\r"));
        }
    }

    public byte[] Bytes => _bytes;
}
