using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Dialogs;

/// <summary>
/// Dialog structure, constructed with <see cref="DialogNode" />s.  
/// Contains all possible messages for operation 
/// </summary>
public class Dialog : Localization.LocalizedDialog
{
    /// <summary>
    /// Collections of nodes, representing operation's dialog structure
    /// </summary>
    public List<DialogNode> Nodes { get; set; } = new();

    /// <summary>
    /// Finds all nodes in current dialog (top-level nodes + all inner nodes + inner nodes of inner nodes ...)
    /// </summary>
    /// <returns>Enumerable of nodes, containing all nodes in tree</returns>
    public IEnumerable<DialogNode> FindAllNodes()
    {
        // Each top node already includes itself and its descendants.
        return Nodes.SelectMany(x => x.FindAllNodes());
    }

    /// <summary>
    /// Removal is nested in each node; hidden top-level nodes stay in this list.
    /// </summary>
    public void RemoveHiddenRows()
    {
        foreach (var node in Nodes)
        {
            node.RemoveHiddenRows();
        }
    }

    public override void Translate(IConfigurationTranslator translator)
    {
        base.Translate(translator);

        // Translates every nested node, not only top-level ones.
        foreach (var node in FindAllNodes())
        {
            node.Translate(translator);
        }
    }
}
