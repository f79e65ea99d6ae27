using MetadataGenerator.Base;
using MetadataGenerator.Metadata.EcoCalculatorModels;
using MetadataGenerator.Metadata.PasswordModels;
using MetadataGenerator.Metadata.SliderModels;
using MetadataGenerator.Metadata.ScheduleModels;

using System;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента "Сегмент с назначением"
/// </summary>
/// <remarks>
///     Константы:<br/>
///     <b>Segment/@linkStyle</b>
///     <list type="bullet">
///         <item><description>0 = hyperlink</description></item>     
///         <item><description>1 = flatbutton</description></item>
///         <item><description>2 = normalbutton</description></item>
///     </list>
/// </remarks>
public class Segment : Parameter
{
    /// <summary>
    /// Условия видимости параметра
    /// </summary>
    [XmlAttribute]
    public string? VisibleWhen { get; set; }

    /// <summary>
    /// ParameterId, IoId, CanId and IoAvlId are non-nullable ints. A missing attribute reads as 0,
    /// which cannot be told apart from an explicit 0.
    /// </summary>
    [XmlAttribute]
    public int ParameterId { get; set; }

    /// <summary>
    /// Id элемента <see cref="Base.IO"/>
    /// </summary>
    [XmlAttribute]
    public int IoId { get; set; }

    [XmlAttribute]
    public int CanId { get; set; }

    /// <summary>
    /// Id элемента <see cref="Base.IO"/>
    /// </summary>
    [XmlAttribute]
    public int IoAvlId { get; set; }
    /// <summary>
    /// TableId is kept as a string, unlike the numeric ids above.
    /// </summary>
    [XmlAttribute]
    public string? TableId { get; set; }

    /// <summary>
    /// Все объекты, что есть в пространстве имён Base (NumberInput, TextBox, DropDownList, Collection, List, CustomButton)
    /// </summary>
    [XmlElement("NumberInput", typeof(NumberInput))]
    [XmlElement("TextBox", typeof(TextBox))]
    [XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
    [XmlElement("TextBoxMasked", typeof(TextBoxMasked))]
    [XmlElement("DropDownList", typeof(DropDownList))]
    [XmlElement("Collection", typeof(Collection))]
    [XmlElement("FileTransfer", typeof(FileTransfer))]
    [XmlElement("List", typeof(List))]
    public Component? Component { get; set; }

    /// <summary>
    ///  Класс для компонента "Оформление группы параметров"
    /// </summary>
    public GroupPanel? GroupBox { get; set; }

    /// <summary>
    /// Класс для компонета <see cref="ModalPanel"/>
    /// </summary>
    public ModalPanel? Modal { get; set; }

    /// <summary>
    /// Each child below is an optional element read by its property name, and stays null when
    /// absent. A segment may carry several of them at once.
    /// </summary>
    public EcoCalculator? EcoCalculator { get; set; }

    /// <summary>
    /// Метаданные для компонетов LlsCalibration, Lls, Dallas. Отображаются в виде кнопок.
    /// </summary>
    public LlsCalibration? LlsCalibration { get; set; }

    /// <summary>
    /// Schedule's element name is its property name, so it is read from a Schedule element.
    /// </summary>
    public Schedule? Schedule { get; set; }

    /// <summary>
    /// IOItem and CanItem share one type but are read from different element names.
    /// </summary>
    public IOItem? IOItem { get; set; }
    public IOItem? CanItem { get; set; }

    /// <summary>
    /// Read from a Table element, not from TableControl.
    /// </summary>
    public TableControl? Table { get; set; }

    public PasswordBox? PasswordBox { get; set; }

    public RangeSlider? RangeSlider { get; set; }

    public BluetoothView? BluetoothView { get; set; }

    public ManualGeofence? ManualGeofence { get; set; }

    public GeoCoordinates? GeoCoordinates { get; set; }

    /// <summary>
    /// LinkBox and Label are single elements here, unlike the lists on Frame and GroupPanel.
    /// </summary>
    [XmlElement("LinkBox")]
    public LinkBox? LinkBox { get; set; }

    [XmlElement("Label")]
    public Label? Label { get; set; }

    // Заменяет LinkBox, Buttonevent, Lls.
    // Да, просто сегмент, а не параметр, это историческая особенность
    public Button? Button { get; set; }

    /// <summary>
    /// Разнообразные элементы управления
    /// </summary>
    public UIWidget? UIWidget { get; set; }
}

/// <summary>
/// Разнообразные элементы управления
/// </summary>
public class UIWidget
{
    /// <summary>
    /// XmlSerializer requires a public parameterless constructor.
    /// </summary>
    public UIWidget() { }

    /// <summary>
    /// Type is an enum. A value not defined in UIWidgetType makes deserialization fail.
    /// </summary>
    [XmlAttribute]
    public UIWidgetType Type { get; set; }

    /// <summary>
    /// Идентификатор элемента управления для назначения через приложение
    /// Пример тега: 169
    /// </summary>
    /// <remarks>Идентификаторы перечислены в файле UIWidget.py</remarks>
    [XmlAttribute]
    public string? Uid { get; set; }
}
