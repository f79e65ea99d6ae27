namespace Configurator.ParameterEditor.Models.Response;

/// <summary>
/// Both lists start empty, so callers can add to them without null checks.
/// </summary>
public class DtResponse
{
	public DtResponse()
	{
		Warnings = new List<string>();
		Visibilities = new List<Visibility>();
	}

	/// <summary>
	/// List of warnings made by the configurator server.
	/// </summary>
	public List<string> Warnings { get; set; }

	/// <summary>
	/// List describing visibility changes of parameters and parameter collections.
	/// </summary>
	public List<Visibility> Visibilities { get; set; }

	/// <summary>
	/// Creates a <see cref="Collection"/> in the <see cref="Visibility"/> with
	/// parameterId = <paramref name="id"/> if it doesn't exist, and returns that <see cref="Visibility"/>.
	/// </summary>
	/// <param name="id"></param>
	public Visibility CreateCollectionAndGetVisibility(int id)
	{
		// A visibility that has only a FrameName has ParameterId 0, so passing id 0 returns the
		// first such entry.
		Visibility? visibility = Visibilities
			.FirstOrDefault(x => x.ParameterId == id);

		// If param visibility does not exist yet, create it.
		if (visibility == null)
		{
			visibility = new Visibility
			{
				ParameterId = id,
			};
			Visibilities.Add(visibility);
		}

		// If collection of visibility does not exist yet, create it.
		visibility.Collection ??= new Dictionary<int, bool>();

		return visibility;
	}

	/// <summary>
	/// Adds visibilities to matching ones or creates new ones if there is no match.
	/// The visibilities are matched by either ParameterId or FrameName.
	/// </summary>
	public void AddVisibilities(List<Visibility> visibilities)
	{
		// Entries are applied in order, so a later entry overwrites IsDisabled and collection keys
		// set by an earlier one. Unmatched entries are stored by reference.
		foreach (Visibility visToAdd in visibilities)
		{
			Visibility? matchingVisibility = GetMatchingVisibility(visToAdd);

			if (matchingVisibility == null)
			{
				Visibilities.Add(visToAdd);
			}
			else
			{
				MergeVisibilities(matchingVisibility, visToAdd);
			}
		}
	}

	private Visibility? GetMatchingVisibility(Visibility visibility)
	{
		// ParameterId is checked before FrameName. An entry with neither is never matched and is
		// always appended.
		if (visibility.ParameterId > 0)
		{
			return Visibilities.FirstOrDefault(vis => vis.ParameterId == visibility.ParameterId);
		}

		if (!string.IsNullOrWhiteSpace(visibility.FrameName))
		{
			return Visibilities.FirstOrDefault(vis => vis.FrameName == visibility.FrameName);
		}

		return null;
	}

	private static void MergeVisibilities(Visibility mergeTo, Visibility mergeFrom)
	{
		// IsDisabled is copied even when the incoming collection is null or empty.
		mergeTo.IsDisabled = mergeFrom.IsDisabled;

		if (mergeFrom.Collection == null
		   || !mergeFrom.Collection.Any())
		{
			return;
		}

		if (mergeTo.Collection == null)
		{
			// The dictionary is now shared with mergeFrom, so later merges into mergeTo also
			// change mergeFrom.Collection.
			mergeTo.Collection = mergeFrom.Collection;
		}
		else
		{
			foreach (KeyValuePair<int, bool> collectionKvp in mergeFrom.Collection)
			{
				// Incoming keys overwrite and other keys are kept. For example, {1:true, 2:false}
				// merged with {2:true} gives {1:true, 2:true}.
				mergeTo.Collection[collectionKvp.Key] = collectionKvp.Value;
			}
		}
	}
}
