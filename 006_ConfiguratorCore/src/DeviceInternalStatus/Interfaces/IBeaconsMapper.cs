/*
 * Maps a collection of status responses, each pairing a uint key with StatusData, into one
 * BeaconsModel.
 */
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface IBeaconsMapper
{
    BeaconsModel Map(ICollection<ResponseValueT<uint, StatusData>> responseValues);
}
