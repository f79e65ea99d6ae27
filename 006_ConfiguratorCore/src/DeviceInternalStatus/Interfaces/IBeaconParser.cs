/*
 * Parses one status response into a beacon model in two forms, single and universal. Each form
 * returns a bool for success and passes the beacon out through an out parameter.
 */
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.LayoutModels.Bluetooth.Beacons;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface IBeaconParser
{
    bool TryParseSingle(ResponseValueT<uint, StatusData> response, out BeaconModelBase beacon);

    bool TryParseUniversal(ResponseValueT<uint, StatusData> response, out BeaconModelBase beacon);
}
