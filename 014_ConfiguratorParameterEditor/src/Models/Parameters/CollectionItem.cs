/*
 * One entry of a parameter's collection, carrying Dependable's dependency settings plus an id, a
 * value and its text parts.
 */
using Configurator.LayoutModels;

namespace Configurator.ParameterEditor.Models.Parameters;

public class CollectionItem : Dependable, IDependable
{
    public int Id { get; set; }
    public string Value { get; set; } = string.Empty;
    public string LocalizationKey { get; set; }
    public List<string> ValueComponents { get; set; }
    public List<string> TextComponents { get; set; }
}
