/*
 * Builds the list of digital outputs and their states from one status entry. Key 791 is read as a
 * two-byte bit mask when dynamic outputs are supported, and key 783 is read as a digit string
 * otherwise. Map picks the key, returns an empty list when no entry carries it, and passes the
 * entry's StatusData to the matching decoder. Each decoder also returns an empty list instead of
 * throwing when the payload has the wrong shape.
 */
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.Shared.Communication;
using Configurator.Shared.DeviceInternalStatuses.Douts;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Core.DeviceInternalStatus.Mappers
{
    public class DoutsMapper : IDoutsMapper
    {
        private const uint DefaultDoutId = 783;
        private const uint DynamicDoutId = 791;

        public ICollection<Dout> Map(List<ResponseValueT<uint, StatusData>> responseValues, bool dynamicDoutsSupported)
        {
            if (dynamicDoutsSupported)
            {
                var dynamicDoutValue = responseValues.FirstOrDefault(x => x.Key.Equals(DynamicDoutId));
                // FirstOrDefault gives the default value when no entry has the key, and that is
                // treated as the status not being reported.
                if(dynamicDoutValue == default)
                    return new List<Dout>();

                return MapDynamicDouts(dynamicDoutValue.Value);
            }
            else
            {
                var defaultDoutValue = responseValues.FirstOrDefault(x => x.Key.Equals(DefaultDoutId));
                if(defaultDoutValue == default)
                    return new List<Dout>();

                return MapDefaultDouts(defaultDoutValue.Value);
            }
        }

        private ICollection<Dout> MapDynamicDouts(StatusData dynamicDoutValue)
        {
            var result = new List<Dout>();
            byte[] byteArray = dynamicDoutValue.ByteValue;

            if (byteArray.Length != 2)
                return result;

            // Byte 1 says which of the 8 outputs exist and byte 0 gives their states. For example,
            // bytes {0x05, 0x07} yield outputs 0 and 2 active and output 1 inactive, and outputs
            // 3–7 are omitted.
            for (int i = 0; i < 8; i++)
            {
                if (IsBitSet(byteArray[1], i))
                {
                    Dout dout = new Dout()
                    {
                        Id = i,
                        State = IsBitSet(byteArray[0], i) ? DoutState.Active : DoutState.Inactive
                    };
                    result.Add(dout);
                }
            }

            return result;
        }

        private ICollection<Dout> MapDefaultDouts(StatusData defaultDoutValue)
        {
            var result = new List<Dout>();
            // The text's first character is the output count, followed by one character per
            // output. For example, "3101" gives three outputs: ids 0 and 2 active and id 1
            // inactive.
            var value = defaultDoutValue.ConvertedValue.ToString();

            if (value.Length < 1)
                return result;

            if (!char.IsNumber(value[0]))
                return result;

            // Subtracting 48, the character code of '0', turns the leading digit character into
            // its number.
            int digitCount = value[0] - 48;

            // A string shorter than its declared count yields no outputs rather than a partial
            // list.
            if ((value.Length - 1) < digitCount)
                return result;

            for (int i = 1; i <= digitCount; i++)
            {
                // Only the character '1' means active; any other character at that position gives
                // Inactive.
                Dout dout = new Dout()
                {
                    Id = i - 1,
                    State = value[i] == '1' ? DoutState.Active : DoutState.Inactive
                };
                result.Add(dout);
            }

            return result;
        }

        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }
    }
}
