/*
 * Node with an Index, a private list of nodes filled through AddDependency, and a list of
 * dependent IDs. Only the int constructor creates both lists. IsEmpty is true when DependentIds is
 * null or empty.
 */
namespace Configurator.ParameterEditor.Models.Parameters;

public class Dependency
{
	public Dependency()
	{
	}

	public Dependency(int id)
	{
		Dependencies = new List<Dependency>();
		DependentIds = new List<int>();
		Index = id;
	}

	public int Index { get; set; }

	private List<Dependency> Dependencies { get; }

	public List<int> DependentIds { get; set; }

	public void AddDependency(Dependency node)
	{
		Dependencies.Add(node);
	}

	public List<Dependency> GetDependencies()
	{
		return Dependencies;
	}

	/// <summary>
	/// true if connection is empty for this node
	/// </summary>
	public bool IsEmpty()
	{
		if (DependentIds == null)
		{
			return true;
		}

		return DependentIds.Count == 0;
	}
}
