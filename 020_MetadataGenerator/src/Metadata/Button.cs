using MetadataGenerator.Metadata.ModelBases;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для кнопки выполнения команды
/// </summary>
/// <remarks>
///     Константы:<br/>
///     <b>Button/@requestId</b>
///     <list type="bullet">
///         <item><description>0 = disable</description></item>
///         <item><description>1 = identifyIgnitionByPhone</description></item>     
///         <item><description>2 = changeInterfaceToWired</description></item>
///         <item><description>3 = changeInterfaceToWireless</description></item>
///         <item><description>4 = changeInterfaceToZ17</description></item>
///         <item><description>7 = changeInterfaceToBluetooth</description></item>
///         <item><description>8 = normalizeBattery</description></item>
///         <item><description>9 = identifyInputByPhone</description></item>   
///         <item><description>12 = restart</description></item>
///         <item><description>15 = restartZ17Module</description></item>
///         <item><description>16 = restartWifiModule</description></item>
///         <item><description>17 = restartCellularModule</description></item>
///         <item><description>18 = gsmScan = query command to flair 9|identify=list-scan </description></item>
///         <item><description>19 = request command ON</description></item>
///         <item><description>20 = request command OFF</description></item>
///         <item><description>21 = mainTestDevice</description></item>
///         <item><description>22 = setProtectionTestTimeout</description></item>
///         <item><description>23 = radioModuleTelemetryCltProp</description></item>
///         <item><description>24 = scanRadioModulesCltProp</description></item>
///     </list>
/// </remarks>
public class Button : LayoutBase
{
    /// <summary>
    /// RequestId is kept as a string, but the values in the class remarks are numbers. Gaps in that
    /// numbering, such as 5, 6, 10, 11, 13 and 14, are not described here.
    /// </summary>
    [XmlAttribute]
    public string? RequestId { get; set; }

    /// <summary>
    /// ResponseAckId and Timeout have no XmlAttribute, so both are child elements. Timeout is 0
    /// when the element is absent.
    /// </summary>
    public string? ResponseAckId { get; set; }

    public long Timeout { get; set; }

    [XmlAttribute]
    public string? ConfirmationMessageId { get; set; }
}
