using System.Collections.Generic;
using System.Threading;
using Configurator.LayoutModels.Bluetooth;

namespace Configurator.Shared.Models.Bluetooth;

/// <summary>
/// Bluetooth state of the connected device: scan and pairing flags and the devices seen.
/// </summary>
public class BluetoothModel
{
    public bool Busy { get; set; }

    public bool Discovering { get; set; }

    public List<FoundDevice> FoundDevices { get; } = new();

    public List<PairedDevice> PairedDevices { get; } = new();

    public List<BluetoothDevice> BluetoothDevices { get; set; } = new();

    /// <summary>
    /// Starts as a source of its own, which BluetoothUpdateService cancels before it starts one.
    /// </summary>
    public CancellationTokenSource BluetoothUpdateTS { get; set; } = new();
}

public class FoundDevice
{
    public string Address { get; set; }

    public string Name { get; set; }
}

public class PairedDevice : FoundDevice
{
}
