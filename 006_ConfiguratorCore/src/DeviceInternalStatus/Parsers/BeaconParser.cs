/*
 * Decodes raw beacon payloads from status responses into beacon models, using a BeaconReader over
 * the response's bytes. TryParseSingle reads a fixed layout in which the leading flag byte decides
 * the beacon type and which optional fields follow. TryParseUniversal reads a sequence of
 * length-prefixed fields. Both methods catch any exception raised while reading, log it, set the
 * out value to null and return false, so a short or malformed payload does not throw to the
 * caller.
 */
using System;
using NLog;
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication;
using Configurator.Shared.DeviceInternalStatuses.Beacons;
using Configurator.Core.DeviceInternalStatus.Interfaces;

namespace Configurator.Core.DeviceInternalStatus.Parsers
{
    public class BeaconParser : IBeaconParser
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public bool TryParseSingle(ResponseValueT<uint, StatusData> response, out BeaconModelBase beacon)
        {
            try
            {
                var statusData = response.Value;

                using (BeaconReader beaconReader = new(statusData.ByteValue))
                {
                    // The first byte is a flag set. The IBeacon flag chooses a 20-byte id;
                    // without it the id is 16 bytes.
                    var bytes = (BeaconBytes)beaconReader.ReadByte();
                    if (bytes.HasFlag(BeaconBytes.IBeacon))
                    {
                        beacon = new Beacon
                        {
                            Id = beaconReader.ReadHexString(20)
                        };
                    }
                    else
                    {
                        beacon = new EddyStoneBeacon
                        {
                            Id = beaconReader.ReadHexString(16)
                        };
                    }

                    // The signed RSSI byte follows the id. After it, battery voltage (two unsigned
                    // bytes) and then temperature (two signed bytes) are read only when the beacon
                    // reports them as available, so the payload length varies between beacons.
                    beacon.Rssi = beaconReader.ReadSByte();
                    beacon.Flags = bytes;
                    if (beacon.BatteryVoltageAvailable)
                    {
                        beacon.BatteryVoltage = beaconReader.ReadUInt16();
                    }

                    if (beacon.TemperatureAvailable)
                    {
                        beacon.Temperature = beaconReader.ReadInt16();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                beacon = null;
                
                return false;
            }
        }

        public bool TryParseUniversal(ResponseValueT<uint, StatusData> response, out BeaconModelBase beacon)
        {
            try
            {
                var statusData = response.Value;
                byte[] byteValue = statusData.ByteValue;
                beacon = new UniversalBeacon();
                using (BeaconReader beaconReader = new(byteValue))
                {
                    // A one-byte length comes before each variable field, so the name, id and
                    // extra data can each be 0 to 255 bytes. For example, a leading 3 takes the
                    // next three bytes as the ANSI name, then one RSSI byte, then a new length
                    // byte for the id.
                    var nameLenght = beaconReader.ReadByte();
                    beacon.Name = beaconReader.ReadStringAnsi(nameLenght);
                    beacon.Rssi = beaconReader.ReadSByte();
                    var idLenght = beaconReader.ReadByte();
                    beacon.Id = beaconReader.ReadHexString(idLenght);
                    var dataLenght = beaconReader.ReadByte();
                    beacon.AdditionalData = beaconReader.ReadHexString(dataLenght);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                beacon = null;
                return false;
            }
        }
    }

}
