/*
 * Power range settings that share the attributes of the weight range.
 */
namespace MetadataGenerator.Metadata.EcoCalculatorModels
{
    public class PowerParameters : WeightParameters { }
}
