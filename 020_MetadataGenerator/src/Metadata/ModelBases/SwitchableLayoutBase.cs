using MetadataGenerator.Metadata.ModelBases;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.ModelBases;

/// <summary>
/// Данные о layout, содержащего внутри себя layout. Например: Block { GroupBox { Parameter, Parameter }}
/// </summary>
public abstract class SwitchableLayoutBase : LayoutBase
{ }
