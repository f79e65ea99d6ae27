/*
 * Universal sensor setup defined only by a detection mode ID; the enable/disable objects, MAC and
 * name IDs keep their defaults.
 */
using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.Parameters.Bluetooth.Sensors;

internal class UniversalSensorConfiguration : SensorConfiguration
{
	public override BluetoothSensorType Type => BluetoothSensorType.Universal;

	public UniversalSensorConfiguration(int detectionModeId)
		: base(detectionModeId)
	{
	}
}
