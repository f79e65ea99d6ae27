/*
 * Base for Bluetooth sensor setups, where each subclass names its sensor Type. Depending on the
 * constructor used, a subclass fills in one of two groups. The first is the enable and disable
 * parameter objects, with a single enable value or a set of allowed values, plus the MAC ID and
 * optionally the name ID. The second is a detection mode ID, with an optional validation regex.
 * Members a constructor does not set keep their initializers: empty parameter objects, zero IDs,
 * and a regex with an empty pattern, which matches any string.
 */
using System.Text.RegularExpressions;
using Configurator.LayoutModels.Enums;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Bluetooth.Sensors;

public abstract class SensorConfiguration
{
	public abstract BluetoothSensorType Type { get; }
	public int MacId { get; set; }

	public int NameId { get; set; }
	public ParameterObjectExtended EnabledConfiguration { get; set; } = new();

	public ParameterObject DisabledConfiguration { get; set; } = new();

	public int DetectionModeId { get; set; }
	public Regex ValidationRegex { get; set; } = new(string.Empty);

	protected SensorConfiguration(int enableId, string enableValue, int disableId, string disableValue, int mac)
	{
		EnabledConfiguration = new ParameterObjectExtended
		{
			Id = enableId,
			Value = enableValue,
		};
		DisabledConfiguration = new ParameterObject
		{
			Id = disableId,
			Value = disableValue,
		};
		MacId = mac;
	}

	/// <summary>
	/// Stores the allowed values in Values and leaves Value unset, so Contains accepts any value in
	/// the list.
	/// </summary>
	protected SensorConfiguration(
		int enableId,
		string[] allowedValues,
		int disableId,
		string disableValue,
		int mac,
		int nameId)
	{
		EnabledConfiguration = new ParameterObjectExtended
		{
			Id = enableId,
			Values = allowedValues,
		};
		DisabledConfiguration = new ParameterObject
		{
			Id = disableId,
			Value = disableValue,
		};
		MacId = mac;
		NameId = nameId;
	}

	protected SensorConfiguration(int enableId, string enableValue, int disableId, string disableValue)
	{
		EnabledConfiguration = new ParameterObjectExtended
		{
			Id = enableId,
			Value = enableValue,
		};
		DisabledConfiguration = new ParameterObject
		{
			Id = disableId,
			Value = disableValue,
		};
	}

	protected SensorConfiguration(int detectionModeId)
	{
		DetectionModeId = detectionModeId;
	}

	protected SensorConfiguration(Regex regex, int detectionModeId)
	{
		ValidationRegex = regex;
		DetectionModeId = detectionModeId;
	}


	/// <summary>
	/// For derived classes.
	/// </summary>
	protected SensorConfiguration()
	{
	}
}
