/*
 * Event data carrying the available devices; ToString lists their FmType values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.Models;

namespace Configurator.Shared.EventArguments;

public class AvailableDevicesEventArgs : EventArgs
{
    public List<AvailableDevice> Devices { get; set; }

    public override string ToString()
    {
        var openString = "[ ";
        var joinString = ", ";
        var closingString = " ]";
        // A null list prints as "[  ]".
        var deviceTypes = Devices?.Select(device => device.FmType) ?? Enumerable.Empty<string>();

        return $"{openString}{string.Join(joinString, deviceTypes)}{closingString}";
    }
}
