using System.Text.Json.Serialization;
using Configurator.LayoutModels.Localization;

namespace Configurator.LayoutModels.Dialogs;

/// <summary>
/// Type of dialog message node
/// </summary>
public class DialogNode : LocalizedDialog
{
    /// <summary>
    /// Collection of nested nodes, each representing node in dialog structure 
    /// </summary>
    public List<DialogNode> Nodes { get; set; } = new();

    /// <summary>
    /// Node Id, to which routing should point
    /// </summary>
    public string? GoToNode { get; set; }
    
    /// <summary>
    /// Id of modal window id
    /// </summary>
    public string? GoToModal { get; set; }

    /// <summary>
    /// Hidden elements will be excluded from Layout
    /// </summary>
    public bool Hidden { get; set; }
    
    /// <summary>
    /// Element is shown, but disabled (cannot be activated)
    /// </summary>
    public bool IsDisabled { get; set; }

    /// <summary>
    /// Indicates that rendering must skip element creation
    /// </summary>
    public bool SkipLayout { get; set; }
    
    public int BindToParameter { get; set; }

    public string? BindToList { get; set; }
    
    [JsonIgnore]
    public bool HiddenParent { get; set; }
    
    /// <summary>
    /// Finds all nodes in current node (inner nodes + inner nodes of inner nodes ...)
    /// And self
    /// </summary>
    /// <returns>Enumerable of nodes, containing all nodes in tree and self</returns>
    public IEnumerable<DialogNode> FindAllNodes()
    {
        // Recursion has no cycle guard, so the node tree must stay acyclic.
        return new[] { this }.Concat(Nodes.SelectMany(x => x.FindAllNodes()));
    }

    /// <summary>
    /// Children are cleaned before removal, so a hidden node drops with its whole subtree.
    /// </summary>
    public void RemoveHiddenRows()
    {
        foreach (var node in Nodes)
        {
            node.RemoveHiddenRows();
        }

        // hide All row items where IsHidden is true
        Nodes.RemoveAll(x => x.Hidden);
    }
}
