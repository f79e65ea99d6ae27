using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Hardware
{
	/// <summary>
	/// Root of a technology priority list read from XML; entries keep the element order of the
	/// source document.
	/// </summary>
	public class TechnologyPriorities
	{
		/// <summary>
		/// List of the technology priorities.
		/// </summary>
		[XmlElement("TechnologyPriority")]
		public List<TechnologyPriority>? Technologies { get; set; }
	}

	public class TechnologyPriority
	{
		/// <summary>
		/// Technology type.
		/// </summary>
		[XmlAttribute]
		public string? Technology { get; set; }
	}
}
