/*
 * Parses text replies from the device. A carriage-return-separated configuration info reply
 * becomes a DeviceInfo built from key/value pairs. A separate helper pulls out the line carrying
 * the BlueNRG code version. Each parser has an overload taking the Response object and one taking
 * raw text.
 */
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.Communication.Responses
{
    public static class FmbInfoResponse
    {
        private const char CR = '\r';
        private const string RowStart = "cfg_info:";
        private const string BlueNrgStart = "Code Version:";

        public static Maybe<DeviceInfo> GetResponseValues(Response responseBase)
        {
            return GetResponseValues(responseBase.Text);
        }

        /// <summary>
        /// Parses device info response
        /// </summary>
        /// <param name="responseText">Device response.</param>
        /// <returns>Parsed key-value pairs.</returns>
        public static Maybe<DeviceInfo> GetResponseValues(string responseText)
        {
            // Empty segments are dropped. A reply with fewer than two non-empty lines yields null.
            var lines = responseText.Split(CR, StringSplitOptions.RemoveEmptyEntries);

            if (lines.Length < 2)
            {
                return (DeviceInfo)null;
            }

            var valuesList = new List<ResponseValueT<string, string>>();
            foreach (var line in lines)
            {
                // The first RowStart.Length characters are cut off without checking what they are.
                // For example, "cfg_info:fw:03.27" becomes key "fw" and value "03.27".
                if (line.Length < RowStart.Length)
                {
                    continue;
                }

                var rowAfterPrefix = line[RowStart.Length..];
                const string separator = ":";
                var firstSeparatorIndex = rowAfterPrefix.IndexOf(separator, 0);
                // A line with no colon, or with a colon at position 0 (an empty key), is skipped.
                // Later colons stay in the value.
                if (firstSeparatorIndex < 1)
                {
                    continue;
                }

                var key = rowAfterPrefix[..firstSeparatorIndex];
                var value = rowAfterPrefix[(firstSeparatorIndex + 1)..];

                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                valuesList.Add(new ResponseValueT<string, string>(key, value));
            }

            var deviceInfo = new DeviceInfo(valuesList);
            // DeviceInfo decides whether the collected pairs are enough; if not, the result is
            // null.
            return deviceInfo.Valid ? deviceInfo : null;
        }

        public static Maybe<string> GetBlueNrgInfo(Response responseBase)
        {
            return GetBlueNrgInfo(responseBase.Text);
        }

        public static Maybe<string> GetBlueNrgInfo(string responseText)
        {
            var lines = responseText.Split(CR, StringSplitOptions.RemoveEmptyEntries);

            // Empty text splits into zero lines once empty entries are removed.
            if (lines.Length < 1)
            {
                return string.Empty;
            }

            // Returns the whole first line that contains the marker, not only the text after it,
            // or an empty string if no line has it.
            return lines.FirstOrDefault(a => a.Contains(BlueNrgStart)) ?? string.Empty;
        }
    }
}
