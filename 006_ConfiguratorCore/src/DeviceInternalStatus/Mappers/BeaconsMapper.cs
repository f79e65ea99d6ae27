/*
 * Turns a device's status response values into a BeaconsModel by picking out entries whose keys
 * fall in one of two id ranges and passing each one to the injected IBeaconParser. Keys 1024–1123
 * are single beacons and take priority: if any are present, entries in the universal range are
 * never examined. Otherwise keys in the universal range are parsed. The model's BeaconViewType
 * records which branch produced the list, and entries that fail to parse are dropped without
 * stopping the rest.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.DeviceInternalStatus.Mappers
{
    public class BeaconsMapper : IBeaconsMapper
    {
        /// <summary>
        /// Range(1024, 100) yields the 100 keys 1024 through 1123.
        /// </summary>
        private static readonly HashSet<uint> SingleBeaconsIdList = new HashSet<uint>(Enumerable.Range(1024, 100).Select(n => (uint)n));
        /// <summary>
        /// The second argument of Enumerable.Range is a count, so this set holds 1224 keys, 1124
        /// through 2347.
        /// </summary>
        private static readonly HashSet<uint> UniversalBeaconsIdList = new HashSet<uint>(Enumerable.Range(1124, 1224).Select(n => (uint)n));

        private readonly IBeaconParser _beaconParser;

        public BeaconsMapper(IBeaconParser beaconParser)
        {
            _beaconParser = beaconParser;
        }

        public BeaconsModel Map(ICollection<ResponseValueT<uint, StatusData>> responseValues)
        {
            var beaconsModel = new BeaconsModel();
            var rawBeacons = responseValues.Where((ResponseValueT<uint, StatusData> rv) => SingleBeaconsIdList.Contains(rv.Key)).ToList();

            // One key in the single range is enough to choose this branch, even if every entry
            // fails to parse, which leaves an empty list labelled SingleBeacons.
            if (rawBeacons.Any())
            {
                foreach (var rawBeacon in rawBeacons)
                {
                    if (_beaconParser.TryParseSingle(rawBeacon, out var beacon))
                    {
                        beaconsModel.Beacons.Add(beacon);
                    }
                }

                beaconsModel.BeaconViewType = BeaconViewType.SingleBeacons;
                return beaconsModel;
            }

            var rawUniversalBeacsons = responseValues.Where((ResponseValueT<uint, StatusData> rv) => UniversalBeaconsIdList.Contains(rv.Key)).ToList();

            if (rawUniversalBeacsons.Any())
            {
                foreach (var universalBeacon in rawUniversalBeacsons)
                {
                    if (_beaconParser.TryParseUniversal(universalBeacon, out var beacon))
                    {
                        beaconsModel.Beacons.Add(beacon);
                    }
                }

                beaconsModel.BeaconViewType = BeaconViewType.UniversalBeacons;
                return beaconsModel;
            }

            // No key in either range: the model has no beacons and keeps the BeaconViewType a new
            // BeaconsModel starts with.
            return beaconsModel;
        }
    }
}
