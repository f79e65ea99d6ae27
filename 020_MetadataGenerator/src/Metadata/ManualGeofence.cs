/*
 * Wraps one optional ManualGeozones child element, written under that property's name.
 */
namespace MetadataGenerator.Metadata;

public class ManualGeofence
{
    public ManualGeozones? ManualGeozones { get; set; }
}
