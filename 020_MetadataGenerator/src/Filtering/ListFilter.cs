/*
 * Holds the list-specific variant of a filter: one extra override, ListAttribute, written as the
 * XML attribute "List". Every override method calls the base first and then handles ListAttribute
 * only when the other side is a ListFilter or List component. An empty ListAttribute makes the
 * filter collapse to, and compare like, a plain Filter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MetadataGenerator.Base;

namespace MetadataGenerator.Filtering {

	public class ListFilter : Filter {

		[XmlAttribute("List")]
		public String ListAttribute { get; set; }

		/// <summary>
		/// With no list attribute the copy falls back to a plain Filter.
		/// </summary>
		[return: NotNull]
		public override Filter Squeeze() {
			if(String.IsNullOrEmpty(ListAttribute)) {
				return base.Squeeze();
			}
			ListFilter filter = new ListFilter();
			CopyTo(filter);
			return filter;
		}

		public override void CopyTo([NotNull] Filter otherFilter) {
			base.CopyTo(otherFilter);
			if(otherFilter is ListFilter listFilter) {
				listFilter.ListAttribute = this.ListAttribute;
			}
		}

		public override void CopyOverridesFrom([NotNull] Component component) {
			base.CopyOverridesFrom(component);
			if(component is List list) {
				this.ListAttribute = list.ListAttribute;
			}
		}

		public override void CopyOverridesFrom([NotNull] Filter otherFilter) {
			base.CopyOverridesFrom(otherFilter);
			if(otherFilter is ListFilter filter) {
				this.ListAttribute = filter.ListAttribute;
			}
		}

		public override Boolean AreOverridesEmpty() {
			if(!String.IsNullOrEmpty(this.ListAttribute)) {
				return false;
			}
			return base.AreOverridesEmpty();
		}

		/// <summary>
		/// Unlike Label and Default, ListAttribute is compared with ordinal !=, so null and ""
		/// count as different here.
		/// </summary>
		public override Boolean AreOverridesEqual(Filter otherFilter) {
			if(otherFilter is ListFilter filter && ListAttribute != filter.ListAttribute) {
				return false;
			}
			return base.AreOverridesEqual(otherFilter);
		}

		/// <summary>
		/// The target must be a ListFilter so the protected override below can write its
		/// ListAttribute.
		/// </summary>
		[return: NotNull]
		public override Filter GetOverridesDifference([NotNull] Filter otherFilter) {
			ListFilter target = new ListFilter();
			target.CopyOverridesFrom(this);
			this.GetOverridesDifference(target, otherFilter);
			return target;
		}

		/// <summary>
		/// The rule differs from the base. When the other's value is non-empty, a match clears the
		/// target to null and a mismatch takes the other's value. When the other's value is empty,
		/// an empty target becomes null and a non-empty target keeps its own. Example: "a" against
		/// "b" gives "b", "a" against "a" gives null, and "a" against null stays "a".
		/// </summary>
		protected override void GetOverridesDifference([NotNull] Filter target, [NotNull] Filter otherFilter) {
			base.GetOverridesDifference(target, otherFilter);
			if (target is ListFilter listTarget) {
				if(otherFilter is ListFilter listOther) {
					if(!String.IsNullOrEmpty(listOther.ListAttribute)) {
						if(listTarget.ListAttribute == listOther.ListAttribute) {
							listTarget.ListAttribute = null;
						} else {
							listTarget.ListAttribute = listOther.ListAttribute;
						}
					} else if(listTarget.ListAttribute?.Length == 0) {
						listTarget.ListAttribute = null;
					}
				}
			}
		}

		public override Boolean Equals(Object obj) => this.Equals(obj as Filter);

		public override Boolean Equals(Filter otherFilter) {
			if(otherFilter == null) {
				return false;
			}
			// Against a plain Filter, equality needs an empty ListAttribute plus equal base
			// attributes.
			if(otherFilter is ListFilter filter) {
				if(ListAttribute != filter.ListAttribute) {
					return false;
				}
				return base.Equals(otherFilter);
			} else {
				return String.IsNullOrEmpty(ListAttribute) && base.Equals(otherFilter);
			}
		}

		/// <summary>
		/// An empty attribute hashes like the base so that it matches the plain-Filter equality
		/// case in Equals.
		/// </summary>
		public override Int32 GetHashCode() => String.IsNullOrEmpty(ListAttribute) ? base.GetHashCode() : HashCode.Combine(base.GetHashCode(), this.ListAttribute);

		[return: NotNull]
		public static ListFilter CreateWithAttributes([NotNull] List list) {
			EnsureThat.EnsureArg6.IsNotNull(list, null, nameof(list));
			ListFilter filter = new ListFilter();
			filter.CopyOverridesFrom(list);
			return filter;
		}
	}
}
