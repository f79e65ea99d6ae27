using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Bluetooth Low Energy discovery and service replies: ASCII entries separated by ';', each of
/// comma-separated fields starting with the device address.
/// </summary>
public static class BleServicesParser
{
    /// <summary>
    /// One value per entry: the address as key and the field at valueField as value (1: a
    /// discovered device's name; 2: a service's UUID, after its handle). Entries without that
    /// field are skipped, and an invalid reply gives none.
    /// </summary>
    public static List<ResponseValue> GetValues(AdvancedResponse response, int valueField)
    {
        if (response is not { IsValid: true })
            return [];

        return Encoding.ASCII.GetString(response.Payload)
            .Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Select(entry => entry.Split(','))
            .Where(fields => fields.Length > valueField)
            .Select(fields => new ResponseValue(fields[0], fields[valueField]))
            .ToList();
    }
}
