using MetadataGenerator.Base;
using MetadataGenerator.Enums;
using MetadataGenerator.Metadata.ModelBases;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента "Сегмент с назначением" или "Оформление сегмента"
/// </summary>
/// <remarks>
///     Константы:<br/>
///     <b>Block/@onState</b>
///     <list type="bullet">
///         <item><description>default</description></item>
///         <item><description>expand</description></item>
///     </list>
///     
///     <b>Block/@headerColor</b>
///     <list type="bullet">
///         <item><description>0 - none (цвет по умолчанию)</description></item>
///         <item><description>1500713 = red</description></item>
///         <item><description>3553501 = blue</description></item>
///         <item><description>294487 = green</description></item>
///     </list>
/// </remarks>
public class Block : SwitchableLayoutBase
{
    /// <summary>
    /// The class remarks list the headerColor values as decimal integers, with 0 standing for the
    /// default colour.
    /// </summary>
    [XmlAttribute]
    public bool Border { get; set; }

    /// <summary>
    /// Настройка не видна в конфигураторе, а в XML выглядит как разделительная полоска снизу (тонкая серая линия)
    /// </summary>
    [XmlAttribute]
    public bool Separator { get; set; }

    /// <summary>
    /// Выравнивание заголовка сегмента
    /// </summary>
    [XmlAttribute]
    public ContentAlignment JustifyContent { get; set; }

    /// <summary>
    /// Расположение сегментов внутри конкретного расширенного сегмента (вертикальное или горизонтальное)
    /// </summary>
    [XmlAttribute]
    public Orientation Orientation { get; set; }

    /// <summary>
    /// Segments appear directly as repeated Segment elements, with no wrapping list element.
    /// </summary>
    [XmlElement("Segment")]
    public List<Segment>? Segments { get; set; }
    
    /// <summary>
    /// At most one SmsEventList is read. A second SmsEventList element is not collected into this
    /// property.
    /// </summary>
    [XmlElement("SmsEventList")]
    public SmsEventList? SmsEventList { get; set; }
}
