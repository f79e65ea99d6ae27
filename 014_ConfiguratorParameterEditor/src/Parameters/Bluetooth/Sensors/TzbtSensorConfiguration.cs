/*
 * TZBT sensor setup built from enable and disable ID/value pairs plus a MAC ID; name, detection
 * mode and regex keep their defaults.
 */
using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.Parameters.Bluetooth.Sensors;

internal class TzbtSensorConfiguration : SensorConfiguration
{
	public override BluetoothSensorType Type => BluetoothSensorType.TZBTSensor;

	public TzbtSensorConfiguration(int enableId, string enableValue, int disableId, string disableValue, int mac)
		: base(enableId, enableValue, disableId, disableValue, mac)
	{
	}
}
