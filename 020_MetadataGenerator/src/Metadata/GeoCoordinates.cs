namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента GeoCoordinates
/// </summary>
public class GeoCoordinates : GroupPanel
{
}
