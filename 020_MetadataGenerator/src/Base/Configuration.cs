/*
 * Describes the XML shape of a configuration that XmlSerializer reads and writes. A Configuration
 * root holds a Keyword and a flat list of Component subclasses. Container types such as
 * NestedComponent and Item hold their own Component lists, so the document forms a tree. For each
 * polymorphic list, the stacked XmlElement attributes are the only map from element name to
 * concrete class. Each list has its own map, so an element accepted under one parent may be
 * skipped under another. Public properties without attributes become child elements named after
 * the property, and several leaf classes only override ComponentType to report a fixed kind.
 */
using MetadataGenerator.Base.GeozoneItems;
using MetadataGenerator.Base.IoItems;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace MetadataGenerator.Base
{
	/// <summary>
	/// No XmlRoot attribute is set, so the root element name defaults to Configuration unless the
	/// serializer is told otherwise.
	/// </summary>
	public class Configuration
	{
		/// <summary>
		/// Read from a child element named Keyword, not Key, so renaming the property leaves
		/// existing XML readable but changing the string does not.
		/// </summary>
		[XmlElement("Keyword")]
		public Keyword Key { get; set; }
		/// <summary>
		/// The element name picks the class, so a Rules child becomes a Rules object. Names not
		/// listed here, such as TableControl or Lls, are skipped by default rather than failing.
		/// Serializing a Component subclass that is not listed throws.
		/// </summary>
		[XmlElement("AveragingConstant", typeof(AveragingConstant))]
		[XmlElement("Bluetooth", typeof(Bluetooth))]
		[XmlElement("Bluetooth40", typeof(Bluetooth40))]
		[XmlElement("Collection", typeof(Collection))]
		[XmlElement("Column", typeof(Column))]
		[XmlElement("Dallas", typeof(Dallas))]
		[XmlElement("DropDownList", typeof(DropDownList))]
		[XmlElement("Geofencing", typeof(Geofencing))]
		[XmlElement("Geozones", typeof(Geozones))]
		[XmlElement("Group", typeof(Group))]
		[XmlElement("GroupBox", typeof(GroupBox))]
		[XmlElement("IO", typeof(IO))]
		[XmlElement("IOItem", typeof(IOItem))]
		[XmlElement("List", typeof(List))]
		[XmlElement("NumberInput", typeof(NumberInput))]
		[XmlElement("Placeholder", typeof(Placeholder))]
		[XmlElement("Rs232Rs485", typeof(Rs232Rs485))]
		[XmlElement("Rule", typeof(Rule))]
		[XmlElement("Rules", typeof(Rules))]
		[XmlElement("TextBox", typeof(TextBox))]
		[XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
		[XmlElement("ViewConfiguration", typeof(ViewConfiguration))]
		[XmlElement("CustomButton", typeof(CustomButton))]
		public List<Component> Components { get; set; }
	}

	/// <summary>
	/// The reported ComponentType is fixed at CustomButton regardless of the XML, and the two
	/// attributes are taken as given.
	/// </summary>
	public class CustomButton : Component
	{
		public override MetadataGenerator.Enums.ComponentType ComponentType => Enums.ComponentType.CustomButton;

		[XmlAttribute]
		public string ResponseAckId { get; set; }

		/// <summary>
		/// Parsed as a long, so an absent attribute leaves 0 and non-numeric text makes
		/// deserialization throw.
		/// </summary>
		[XmlAttribute]
		public long Timeout { get; set; }
	}

	/// <summary>
	/// Read only as a CustomIoTable element inside a NestedComponent list.
	/// </summary>
	public class CustomIoTable : Component
	{
		[XmlAttribute] public string CustomIoItemName { get; set; }
	}

	/// <summary>
	/// Adds nothing to NestedComponent, so it carries a Name attribute and a nested Components
	/// list.
	/// </summary>
	public class Dallas : NestedComponent
	{
	}

	public class DropDownList : Component
	{
	}

	/// <summary>
	/// Reachable only inside a NestedComponent list, and always reports ComponentType FileTransfer.
	/// </summary>
	public class FileTransfer : Component
	{
		public override MetadataGenerator.Enums.ComponentType ComponentType => Enums.ComponentType.FileTransfer;
	}

	public class Geofencing : NestedComponent
	{
	}

	/// <summary>
	/// A geozone block made of three integer attributes plus one optional child element per
	/// setting; any setting element left out stays null.
	/// </summary>
	public class Geozones : Component
	{
		/// <summary>
		/// StartId, Offset and Count are attributes, so an absent one reads as 0 and non-integer
		/// text makes deserialization throw.
		/// </summary>
		[XmlAttribute]
		public int StartId { get; set; }

		[XmlAttribute]
		public int Offset { get; set; }

		[XmlAttribute]
		public int Count { get; set; }

		/// <summary>
		/// With no attribute, XmlSerializer maps this to a child element named Priority, and every
		/// setting below follows the same rule with its own property name.
		/// </summary>
		public GeoPriority Priority { get; set; }
		public GeoGenerateEvent GenerateEvent { get; set; }
		public GeoEventualRecords EventualRecords { get; set; }
		public GeoFrameBorder FrameBorder { get; set; }
		public GeoShapeType ShapeType { get; set; }
		public GeoRadius Radius { get; set; }
		/// <summary>
		/// X1/Y1 and X2/Y2 share one class per axis and are told apart only by their element names.
		/// </summary>
		public GeoLongitude LongitudeX1 { get; set; }
		public GeoLatitude LatitudeY1 { get; set; }
		public GeoLongitude LongitudeX2 { get; set; }
		public GeoLatitude LatitudeY2 { get; set; }
		public GeoOverspeeding Overspeeding { get; set; }
		public GeoMaxSpeed MaxSpeed { get; set; }
		public GeoSendSmsTo SendSmsTo { get; set; }
		public GeoSmsText SmsText { get; set; }
		public GeoIoDependency IoDependency { get; set; }
		public GeoPolygon Polygon { get; set; }
		public GeoDelay Delay { get; set; }
	}

	public class Group : NestedComponent
	{
		[XmlAttribute]
		public string GroupName { get; set; }
	}

	/// <summary>
	/// DebuggerDisplay only labels instances in the debugger with GroupName and has no effect on
	/// the XML.
	/// </summary>
	[DebuggerDisplay("Group: {GroupName}")]
	public class GroupBox : NestedComponent
	{
		[XmlAttribute]
		public string GroupName { get; set; }
	}

	/// <summary>
	/// Both attributes stay raw strings, and nothing in this class parses them.
	/// </summary>
	public class IO : NestedComponent
	{
		[XmlAttribute]
		public string ExternalData { get; set; }

		[XmlAttribute]
		public string CommandMask { get; set; }
	}

	/// <summary>
	/// One IO entry, with identifying numbers and texts as attributes and optional sub-settings as
	/// child elements named after each property; absent elements stay null.
	/// </summary>
	public class IOItem : Component
	{
		/// <summary>
		/// IoId and AvlId are ints, so an absent attribute reads as 0 and text that is not an
		/// integer makes deserialization throw.
		/// </summary>
		[XmlAttribute]
		public int IoId { get; set; }

		[XmlAttribute]
		public int AvlId { get; set; }

		[XmlAttribute]
		public string SmsEventId { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		/// <summary>
		/// XML names are case-sensitive, so only the spelling IOTemplate binds to this property.
		/// </summary>
		[XmlAttribute("IOTemplate")]
		public string IoTemplate { get; set; }

		[XmlAttribute]
		public string DefaultText { get; set; }

		[XmlAttribute]
		public string CustomIoItemName { get; set; }

		#region Common items in the construction

		[XmlElement]
		public IoPriority Priority { get; set; }

		/// <summary>
		/// Reuses IoPriority as its type, and only the element name EventOnly tells it apart from
		/// Priority.
		/// </summary>
		[XmlElement]
		public IoPriority EventOnly { get; set; }

		[XmlElement]
		public IoOperand Operand { get; set; }

		[XmlElement]
		public IoLevel HighLevel { get; set; }

		[XmlElement]
		public IoLevel LowLevel { get; set; }

		/// <summary>
		/// This is an IoLevel child element, not the AveragingConstant component class listed on
		/// Configuration and Item.
		/// </summary>
		[XmlElement]
		public IoLevel AveragingConstant { get; set; }

		[XmlElement]
		public IoText Text { get; set; }

		[XmlElement]
		public IoPhone Phone { get; set; }

		[XmlElement]
		public IoLevel TimeInterval { get; set; }

		[XmlElement]
		public IoOperand CanType { get; set; }

		[XmlElement]
		public IoText DataMask { get; set; }

		[XmlElement]
		public IoCanId CanId { get; set; }

		[XmlElement]
		public IoOperand CanSrc { get; set; }

		/// <summary>
		/// Without XmlArray, each CustomOption element sits directly under the IOItem with no
		/// wrapper, and all of them are gathered here in document order.
		/// </summary>
		[XmlElement("CustomOption")]
		public List<IoCustom> CustomOptions { get; set; }

		#endregion Common items in the construction
	}

	/// <summary>
	/// The debugger label reads a Guid member inherited from Component, since Item declares none.
	/// </summary>
	[DebuggerDisplay("Guid: {Guid}")]
	public class Item : Component
	{
		/// <summary>
		/// Item has its own name-to-class map: it accepts TableControl and Lls, for example, but
		/// not TabGroup or Rules.
		/// </summary>
		[XmlElement("Collection", typeof(Collection))]
		[XmlElement("NumberInput", typeof(NumberInput))]
		[XmlElement("DropDownList", typeof(DropDownList))]
		[XmlElement("TextBox", typeof(TextBox))]
		[XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
		[XmlElement("Placeholder", typeof(Placeholder))]
		[XmlElement("Geozones", typeof(Geozones))]
		[XmlElement("List", typeof(List))]
		[XmlElement("GroupBox", typeof(GroupBox))]
		[XmlElement("TableControl", typeof(TableControl))]
		[XmlElement("IOItem", typeof(IOItem))]
		[XmlElement("Dallas", typeof(Dallas))]
		[XmlElement("AveragingConstant", typeof(AveragingConstant))]
		[XmlElement("Bluetooth", typeof(Bluetooth))]
		[XmlElement("Bluetooth40", typeof(Bluetooth40))]
		[XmlElement("Rs232Rs485", typeof(Rs232Rs485))]
		[XmlElement("ViewConfiguration", typeof(ViewConfiguration))]
		[XmlElement("Rule", typeof(Rule))]
		[XmlElement("Group", typeof(Group))]
		[XmlElement("IO", typeof(IO))]
		[XmlElement("Column", typeof(Column))]
		[XmlElement("CustomButton", typeof(CustomButton))]
		[XmlElement("Lls", typeof(Lls))]
		public List<Component> Components { get; set; }
	}

	/// <summary>
	/// Holds a single integer ParameterId read from an attribute, which is 0 when absent.
	/// </summary>
	public class Keyword
	{
		[XmlAttribute]
		public int ParameterId { get; set; }
	}

	/// <summary>
	/// C# forbids a member named like its enclosing type, so the attribute called List is bound to
	/// ListAttribute through the explicit name.
	/// </summary>
	public class List : Component
	{
		[XmlAttribute("List")]
		public string ListAttribute { get; set; }

		/// <summary>
		/// Kept as text rather than bool, so any string in the XML passes through unchanged.
		/// </summary>
		[XmlAttribute]
		public string Disabled { get; set; }
	}

	public class Lls : Component
	{
	}

	/// <summary>
	/// Always reports ComponentType LlsCalibration and reads IoId as an integer attribute.
	/// </summary>
	public class LlsCalibration : Component
	{
		[XmlAttribute]
		public int IoId { get; set; }

		public override MetadataGenerator.Enums.ComponentType ComponentType => Enums.ComponentType.LlsCalibration;
	}

	/// <summary>
	/// Base for container components: a Name attribute plus a child Components list. This is what
	/// lets Group, IO, Dallas and the other subclasses nest elements, and every subclass inherits
	/// this exact element map.
	/// </summary>
	public class NestedComponent : Component
	{
		[XmlAttribute]
		public string Name { get; set; }

		/// <summary>
		/// The element name EcoCalculator maps to the Calculator class, so an element spelled
		/// Calculator is not recognized here. Item and TabGroup elements are read only at this
		/// level.
		/// </summary>
		[XmlElement("Group", typeof(Group))]
		[XmlElement("Geozones", typeof(Geozones))]
		[XmlElement("GroupBox", typeof(GroupBox))]
		[XmlElement("Placeholder", typeof(Placeholder))]
		[XmlElement("NumberInput", typeof(NumberInput))]
		[XmlElement("TableLabel", typeof(TableLabel))]
		[XmlElement("TextBox", typeof(TextBox))]
		[XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
		[XmlElement("TextBoxMasked", typeof(TextBoxMasked))]
		[XmlElement("DropDownList", typeof(DropDownList))]
		[XmlElement("Collection", typeof(Collection))]
		[XmlElement("TableControl", typeof(TableControl))]
		[XmlElement("Column", typeof(Column))]
		[XmlElement("List", typeof(List))]
		[XmlElement("EcoCalculator", typeof(Calculator))]
		[XmlElement("Lls", typeof(Lls))]
		[XmlElement("FileTransfer", typeof(FileTransfer))]
		[XmlElement("Item", typeof(Item))]
		[XmlElement("IOItem", typeof(IOItem))]
		[XmlElement("Bluetooth", typeof(Bluetooth))]
		[XmlElement("CustomIoTable", typeof(CustomIoTable))]
		[XmlElement("TabGroup", typeof(TabGroup))]
		public List<Component> Components { get; set; }
	}

	public class NumberInput : Component
	{
	}

	public class Placeholder : Component
	{
	}

	public class Rs232Rs485 : NestedComponent
	{
	}

	public class Rule : Component
	{
		[XmlAttribute]
		public string ForParameterId { get; set; }

		[XmlAttribute]
		public string WhenValue { get; set; }

		/// <summary>
		/// Each If child element becomes one RuleIf in document order, while ForParameterId and
		/// WhenValue stay unparsed strings.
		/// </summary>
		[XmlElement("If")]
		public List<RuleIf> RuleIfs { get; set; }
	}

	/// <summary>
	/// Three string attributes with no parsing, and its element name comes from the property that
	/// holds it.
	/// </summary>
	public class RuleAction
	{
		[XmlAttribute]
		public string Type { get; set; }

		[XmlAttribute]
		public string ParameterId { get; set; }

		[XmlAttribute]
		public string Value { get; set; }
	}

	public class RuleIf
	{
		[XmlAttribute]
		public string ParameterId { get; set; }

		[XmlAttribute]
		public string ValueIs { get; set; }

		[XmlAttribute]
		public string Message { get; set; }

		/// <summary>
		/// DoAction and NoAction are separate optional child elements, and each stays null when
		/// absent.
		/// </summary>
		public RuleAction DoAction { get; set; }

		public RuleAction NoAction { get; set; }
	}

	public class Rules : NestedComponent
	{
	}

	public class TabGroup : NestedComponent
	{
	}

	public class TableControl : Component
	{
		[XmlAttribute]
		public string PresetId { get; set; }

		/// <summary>
		/// Each Column element directly under the table becomes one entry in Columns, with no
		/// wrapper element.
		/// </summary>
		[XmlElement("Column")]
		public List<Column> Columns { get; set; }
	}

	public class TableLabel : Component
	{
	}

	public class TextBox : Component
	{
	}

	public class TextBoxDomain : Component
	{
	}

	public class TextBoxMasked : Component
	{
	}

	public class ViewConfiguration : NestedComponent
	{
	}
}
