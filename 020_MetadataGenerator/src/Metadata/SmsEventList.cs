using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.Enums;
using MetadataGenerator.Metadata.ModelBases;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента "EventList2"
/// </summary>
/// <remarks>
///     Константы:<br/>
///     <b>EventList/@viewMode</b>
///     <list type="bullet">
///         <item><description>0 = DropdownList</description></item>
///     </list>
/// </remarks>
public class SmsEventList
{
    /// <summary>
    /// Список сегментов
    /// </summary>
    [XmlElement("Segment")]
    public List<Segment>? Segments { get; set; }
}
