using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента "прокручиваемая вниз панель"
/// </summary>
/// <remarks>
///     Константы:<br/>
///     <b>Frame/Accordion/@accordionName</b>
///     <list type="bullet">
///         <item><description>Агрегат = G_BATTERY_CURRENT</description></item>     
///         <item><description>Зажигание = G_IGNITION_AVL_RFID</description></item>
///         <item><description>Схема подключения = G_IO</description></item>
///     </list>
/// </remarks>
public class Accordion
{
    /// <summary>
    /// Name and LocalizationId have no XmlAttribute, so the serializer reads them as child
    /// elements.
    /// </summary>
    public string? LocalizationId { get; set; }

    public string? Name { get; set; }
}
