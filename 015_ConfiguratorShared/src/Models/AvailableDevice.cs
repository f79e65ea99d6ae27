/*
 * Describes a device found on a port, with its identity fields, and gives it value equality. Two
 * instances are equal when PortName, DebugPortName, FmType, Imei, Firmware, Hwversion,
 * ConnectionType and IsAuthorized all match; SpecId, Technologies and DeviceFamily play no part.
 */
using System;
using System.Collections.Generic;
using Configurator.Base.Communication;
using Configurator.Base.Device;

namespace Configurator.Shared.Models;

public class AvailableDevice
{
    public string PortName { get; set; }
    public string DebugPortName { get; set; }
    public string FmType { get; set; }
    public string Imei { get; set; }
    public string Firmware { get; set; }
    public int SpecId { get; set; }
    public string Hwversion { get; set; }
    public ConnectionType ConnectionType { get; set; }
    public List<string> Technologies { get; set; }
    public bool IsAuthorized { get; set; }
    public DeviceFamily DeviceFamily { get; set; }

    public override bool Equals(object obj)
    {
        return obj is AvailableDevice otherDevice && Equals(otherDevice);
    }

    private bool Equals(AvailableDevice other)
    {
        // String fields compare ordinally, and two nulls count as equal.
        return PortName == other.PortName
            && DebugPortName == other.DebugPortName
            && FmType == other.FmType
            && Imei == other.Imei
            && Firmware == other.Firmware
            && Hwversion == other.Hwversion
            && ConnectionType == other.ConnectionType
            && IsAuthorized == other.IsAuthorized;
    }

    public override int GetHashCode()
    {
        // Hashes a subset of the fields that Equals compares (DebugPortName is left out), so equal
        // devices still get equal hashes.
        return HashCode.Combine(PortName, FmType, Imei, Firmware, Hwversion, (int)ConnectionType, IsAuthorized);
    }
}
