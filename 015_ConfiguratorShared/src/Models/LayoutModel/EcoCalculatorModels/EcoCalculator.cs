using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel.EcoCalculatorModels;

/// <summary>
/// Only Components are children. The input and output parameters are plain settings and are not
/// walked.
/// </summary>
public class EcoCalculator : Localized, ILayoutElement
{
    public bool Border { get; set; }

    public OutputParameters OutputParameters { get; set; }

    public InputParameters InputParameters { get; set; }

    public List<Component> Components { get; set; } = new();

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Components;
}

public class InputParameters
{
    public int DefaultTransmissionType { get; set; }

    public int DefaultDrivingMode { get; set; }

    public int DefaultDriveType { get; set; }

    public WeightParameters WeightParameter { get; set; }

    public PowerParameter PowerParameter { get; set; }
}

public class OutputParameters
{
    public int AccelerationId { get; set; }

    public int BrakingId { get; set; }

    public int CorneringId { get; set; }
}

public class WeightParameters
{
    public int Default { get; set; }

    public int Min { get; set; }

    public int Max { get; set; }

    public int Increment { get; set; }
}

/// <summary>
/// Power limits share the default, min, max and increment shape of the weight limits.
/// </summary>
public class PowerParameter : WeightParameters
{
}
