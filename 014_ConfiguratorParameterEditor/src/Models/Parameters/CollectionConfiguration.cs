using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.Models.Parameters;

public partial class CollectionConfiguration
{
	private bool _areDependencyNamesGiven;

	public CollectionConfiguration()
	{
		CollectionItems = new List<CollectionItem>();
	}
	public List<CollectionItem> CollectionItems { get; set; }
	public string? Name { get; set; }
	public ParameterType CollectionType { get; set; }
	public int ButtonsInRow { get; set; }
	/// <summary>
	/// IsRequired holds when every character except the last is 'F' and the last is 'E'. "FFE" and
	/// "E" are required; "FEE", an empty mask and null are not.
	/// </summary>
	public string? Mask { get; set; }

	/// <summary>
	/// Checks if collection is required by looking at its <see cref="Mask"/>.
	/// </summary>
	public bool IsRequired => Mask?.SkipLast(1).All(x => x is 'F') is true && Mask.LastOrDefault() is 'E';

	// Gives collection items their dependence names only once.
	public void GiveCollectionItemsDependencyNames()
	{
		// After the first call, items added later never get a DependenceName from this method.
		if (_areDependencyNamesGiven)
		{
			return;
		}

		foreach (CollectionItem collectionItem in CollectionItems)
		{
			collectionItem.DependenceName = collectionItem.Value;
		}

		_areDependencyNamesGiven = true;
	}
}
