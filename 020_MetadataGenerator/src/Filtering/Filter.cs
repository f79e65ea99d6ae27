/*
 * Defines the base filter: a minimum software version and hardware constraints that decide whether
 * an item applies, plus the Label and Default "overrides" that can be copied, compared and diffed
 * on their own. Derived filters extend each virtual override member by calling the base and then
 * handling their own extra attribute. GetOverridesDifference builds a fresh target from this
 * instance's overrides, then the protected overload rewrites it field by field against another
 * filter. Empty and null strings are treated as the same for overrides, and copies normalize empty
 * to null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.Extensions;

namespace MetadataGenerator.Filtering {

	public class Filter : IEquatable<Filter> {

		[XmlAttribute]
		public String MinSoftwareVersion { get; set; }

		[XmlAttribute]
		public String HwVersions { get; set; }

		[XmlAttribute]
		public String HwAttributes { get; set; }

		[XmlAttribute]
		public String Label { get; set; }

		[XmlAttribute]
		public String Default { get; set; }


		/// <summary>
		/// Copies every attribute; only Label and Default are normalized from empty to null.
		/// </summary>
		public virtual void CopyTo([NotNull] Filter otherFilter) {
			otherFilter.MinSoftwareVersion = this.MinSoftwareVersion;
			otherFilter.HwVersions = this.HwVersions;
			otherFilter.HwAttributes = this.HwAttributes;
			otherFilter.Label = NullIfEmpty(Label);
			otherFilter.Default = NullIfEmpty(Default);
		}

		/// <summary>
		/// Takes only the override attributes, leaving the version and hardware constraints
		/// unchanged.
		/// </summary>
		public virtual void CopyOverridesFrom([NotNull] Component component) {
			EnsureThat.EnsureArg6.IsNotNull(component, null, nameof(component));
			this.Label = NullIfEmpty(component.Label);
			this.Default = NullIfEmpty(component.Default);
		}

		public virtual void CopyOverridesFrom([NotNull] Filter otherFilter) {
			EnsureThat.EnsureArg6.IsNotNull(otherFilter, null, nameof(otherFilter));
			this.Label = NullIfEmpty(otherFilter.Label);
			this.Default = NullIfEmpty(otherFilter.Default);
		}

		/// <summary>
		/// Returns a new plain Filter, dropping any derived attributes; derived types override this
		/// to keep their own type when they hold extra data.
		/// </summary>
		[return: NotNull]
		public virtual Filter Squeeze() {
			Filter filter = new Filter();
			CopyTo(filter);
			return filter;
		}

		public virtual Boolean AreOverridesEmpty() => String.IsNullOrEmpty(this.Label) && String.IsNullOrEmpty(this.Default);

		public virtual Boolean AreOverridesEqual(Filter otherFilter) {
			if(otherFilter == null) {
				return false;
			}
			return Filter.StringAttrsEqual(this.Label, otherFilter.Label)
					&& Filter.StringAttrsEqual(this.Default, otherFilter.Default);
		}

		[return: NotNull]
		public virtual Filter GetOverridesDifference([NotNull] Filter otherFilter) {
			Filter target = new Filter();
			target.CopyOverridesFrom(this);
			this.GetOverridesDifference(target, otherFilter);
			return target;
		}

		/// <summary>
		/// For each override, a value that differs from the other filter's becomes the other's
		/// value, or keeps its own when the other's is empty. A matching value becomes null, so the
		/// result holds only what differs. Example: Label "A" against "B" gives "B", and Default
		/// "x" against "x" gives null.
		/// </summary>
		protected virtual void GetOverridesDifference([NotNull] Filter target, [NotNull] Filter otherFilter) {
			EnsureThat.EnsureArg6.IsNotNull(target, null, nameof(target));
			EnsureThat.EnsureArg6.IsNotNull(otherFilter, null, nameof(otherFilter));
			
			if(!Filter.StringAttrsEqual(target.Label, otherFilter.Label)) {
				target.Label = Filter.FirstNotEmptyOrNull(otherFilter.Label, target.Label);
			} else {
				target.Label = null;
			}
			if(!Filter.StringAttrsEqual(target.Default, otherFilter.Default)) {
				target.Default = Filter.FirstNotEmptyOrNull(otherFilter.Default, target.Default);
			} else {
				target.Default = null;
			}
		}


		public override Boolean Equals(Object obj) => this.Equals(obj as Filter);


		/// <summary>
		/// The constraint attributes are compared with ordinal ==, where null and "" differ; the
		/// overrides go through the virtual AreOverridesEqual, which treats them as equal.
		/// </summary>
		public virtual Boolean Equals(Filter otherFilter) {
			if(otherFilter == null) {
				return false;
			}
			return this.HwVersions == otherFilter.HwVersions 
				&& this.HwAttributes == otherFilter.HwAttributes 
				&& this.MinSoftwareVersion == otherFilter.MinSoftwareVersion 
				&& this.AreOverridesEqual(otherFilter);
		}


		public override Int32 GetHashCode() => HashCode.Combine(HwVersions, HwAttributes, MinSoftwareVersion, Label, Default);


		/// <summary>
		/// The base type has no component to read from; derived filters declare their own static
		/// CreateWithAttributes taking their concrete component.
		/// </summary>
		public static Filter CreateWithAttributes(Component component) => throw new UnreachableException("Must be concrete component.");


		protected static String NullIfEmpty(String str) {
			return String.IsNullOrEmpty(str) ? null : str;
		}

		/// <summary>
		/// Null and empty count as equal; otherwise the comparison is ordinal and case-sensitive.
		/// </summary>
		protected static Boolean StringAttrsEqual(String attr1, String attr2) {
			if(String.IsNullOrEmpty(attr1)) {
				return String.IsNullOrEmpty(attr2);
			}
			return attr1.Equals(attr2, StringComparison.Ordinal);
		}

		/// <summary>
		/// Returns the first argument that is neither null nor empty, or null if both are.
		/// </summary>
		protected static String FirstNotEmptyOrNull(String attr1, String attr2){
			if (!String.IsNullOrEmpty(attr1)) {
				return attr1;
			}
			if (!String.IsNullOrEmpty(attr2)) {
				return attr2;
			}
			return null;
		}

		/// <summary>
		/// A missing or unparsable MinSoftwareVersion places no version limit. Otherwise a minimum
		/// above the given version fails. Example: "2.1" fails for 2.0 and passes for 2.1.
		/// </summary>
		public virtual Boolean IsSatisfied(Version softwareVersion, String hwVersion) {
			if (Version.TryParse(MinSoftwareVersion, out Version minSwVersion)) {
				if (minSwVersion > softwareVersion) {
					return false;
				}
			}

			// A blank HwVersions allows every hardware version; otherwise the expanded list must
			// contain hwVersion exactly.
			if (!String.IsNullOrWhiteSpace(HwVersions)) {
				IEnumerable<String> versions = HwVersions.ExpandHwVersions();
				if (versions.All(version => version != hwVersion)) {
					return false;
				}
			}
			return true;
		}
	}
}
