/*
 * Contract for objects that expose a settable list of components.
 */
using System.Collections.Generic;
using MetadataGenerator.Base;

namespace MetadataGenerator.SpecExp;

public interface IWithComponentsList
{
    List<Component> Components { get; set; }
}
