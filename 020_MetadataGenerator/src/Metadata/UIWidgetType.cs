/*
 * Special widget kinds, with explicit numeric values that keep their codes stable.
 */
namespace MetadataGenerator.Metadata;

public enum UIWidgetType
{
    CanConfiguration = 0,
    AinLlsCalibration = 1
}
