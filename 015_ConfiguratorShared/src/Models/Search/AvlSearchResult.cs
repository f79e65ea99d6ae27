namespace Configurator.Shared.Models.Search;

/// <summary>
/// One search hit, pairing an AvlId with its ParameterName.
/// </summary>
public class AvlSearchResult
{
    public int AvlId { get; set; }

    public string ParameterName { get; set; }
}
