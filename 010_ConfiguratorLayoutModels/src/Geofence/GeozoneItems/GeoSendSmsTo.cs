/*
 * Geofence item whose LocalizationKey always reads the fixed key "Send SMS to".
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoSendSmsTo : GeoItem
{
    public override string LocalizationKey => "Send SMS to";
}
