using System;
using System.Linq;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Device;

namespace Configurator.Shared.Communication.Responses
{
    public static class TmsInfoResponse
    {
        private const string RowStart = "TMS ";

        /// <summary>
        /// Reads "TMS key:value" lines with the same numeric keys as the FMB info reply; lines
        /// without the prefix or a key are skipped, and a reply that does not make a valid
        /// DeviceInfo gives no value.
        /// </summary>
        public static Maybe<DeviceInfo> TryGetDeviceInformation(Response response)
        {
            var values = response.Text
                .Split('\r', StringSplitOptions.RemoveEmptyEntries)
                .Where(line => line.StartsWith(RowStart, StringComparison.Ordinal))
                .Select(line => line[RowStart.Length..].Split(':', 2))
                .Where(parts => parts.Length == 2 && parts[0].Length > 0)
                .Select(parts => new ResponseValueT<string, string>(parts[0], parts[1]))
                .ToList();

            var deviceInfo = new DeviceInfo(values);
            return deviceInfo.Valid ? deviceInfo : null;
        }
    }
}
