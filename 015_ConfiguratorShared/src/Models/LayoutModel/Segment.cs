using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.IoItems;
using Configurator.LayoutModels.Lls;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Models.LayoutModel.EcoCalculatorModels;
using Configurator.Shared.Models.LayoutModel.Geofence;
using Configurator.Shared.Models.LayoutModel.PasswordModels;
using Configurator.Shared.Models.LayoutModel.ScheduleModels;
using Configurator.Shared.Models.LayoutModel.SliderModels;

namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// One cell of a block: it carries exactly the element the metadata segment named.
/// </summary>
public class Segment : ILayoutElement
{
    /// <summary>
    /// Block.OrderComponents sorts segments by this value.
    /// </summary>
    public int Index { get; set; }

    public string VisibleWhen { get; set; }

    public int ParameterId { get; set; }

    public string TableId { get; set; }

    public Component Component { get; set; }

    public GroupBox GroupBox { get; set; }

    public Modal Modal { get; set; }

    public EcoCalculator EcoCalculator { get; set; }

    public LlsCalibration LlsCalibration { get; set; }

    public Schedule Schedule { get; set; }

    public IoItem IoItem { get; set; }

    /// <summary>
    /// CAN items use the same IoItem type as IO items.
    /// </summary>
    public IoItem CanItem { get; set; }

    public TableControl Table { get; set; }

    public PasswordBox PasswordBox { get; set; }

    public RangeSlider RangeSlider { get; set; }

    public BluetoothView BluetoothView { get; set; }

    public ManualGeofence ManualGeofence { get; set; }

    public GeoCoordinates GeoCoordinates { get; set; }

    public LinkBox LinkBox { get; set; }

    public Label Label { get; set; }

    public Button Button { get; set; }

    public UIWidget UIWidget { get; set; }

    /// <summary>
    /// Returns only the non-null elements in this fixed order. Any element not named in this array
    /// is not walked as a child.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => new ILayoutElement[]
        {
            Component, GroupBox, Modal, EcoCalculator, LlsCalibration, Schedule, IoItem, CanItem, Table,
            PasswordBox, RangeSlider, BluetoothView, ManualGeofence, GeoCoordinates, LinkBox, Label
        }
        .Where(element => element != null);
}
