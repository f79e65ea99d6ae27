/*
 * Holds the collection-specific variant of a filter: one extra override, CollectionName, written
 * as the XML attribute "Collection", layered on the base Label and Default overrides. Each
 * override member calls the base first and then handles CollectionName only when the other side is
 * also a CollectionFilter or a Collection component. Squeeze and equality treat an empty
 * CollectionName as absent, so such a filter behaves like a plain Filter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.Extensions;


namespace MetadataGenerator.Filtering {

	public class CollectionFilter : Filter {

		[XmlAttribute("Collection")]
		public String CollectionName { get; set; }

		/// <summary>
		/// With no collection name there is nothing collection-specific to keep, so the copy falls
		/// back to a plain Filter.
		/// </summary>
		public override Filter Squeeze() {
			if(String.IsNullOrEmpty(CollectionName)) {
				return base.Squeeze();
			}
			CollectionFilter filter = new CollectionFilter();
			CopyTo(filter);
			return filter;
		}

		public override void CopyTo([NotNull] Filter otherFilter) {
			base.CopyTo(otherFilter);
			if(otherFilter is CollectionFilter collectionFilter) {
				collectionFilter.CollectionName = this.CollectionName;
			}
		}

		public override void CopyOverridesFrom([NotNull] Component component) {
			base.CopyOverridesFrom(component);
			if(component is Collection collection) {
				this.CollectionName = collection.CollectionName;
			}
		}

		public override void CopyOverridesFrom([NotNull] Filter otherFilter) {
			base.CopyOverridesFrom(otherFilter);
			if(otherFilter is CollectionFilter filter) {
				this.CollectionName = filter.CollectionName;
			}
		}

		/// <summary>
		/// A non-empty CollectionName alone makes the overrides non-empty, even if Label and
		/// Default are empty.
		/// </summary>
		public override Boolean AreOverridesEmpty() {
			if(!String.IsNullOrEmpty(this.CollectionName)) {
				return false;
			}
			return base.AreOverridesEmpty();
		}

		/// <summary>
		/// Null and empty names compare equal here; against a non-CollectionFilter only Label and
		/// Default are compared.
		/// </summary>
		public override Boolean AreOverridesEqual(Filter otherFilter) {
			if(otherFilter is CollectionFilter filter) {
				if(!Filter.StringAttrsEqual(CollectionName, filter.CollectionName)) {
					return false;
				}
			}
			return base.AreOverridesEqual(otherFilter);
		}

		/// <summary>
		/// The target must be a CollectionFilter so the protected override below can write its
		/// CollectionName.
		/// </summary>
		[return: NotNull]
		public override Filter GetOverridesDifference([NotNull] Filter otherFilter) {
			CollectionFilter target = new CollectionFilter();
			target.CopyOverridesFrom(this);
			this.GetOverridesDifference(target, otherFilter);
			return target;
		}

		/// <summary>
		/// Same rule as the base: a differing name takes the other's value unless that is empty,
		/// and an equal name becomes null. Example: "A" against "B" gives "B", "A" against "" gives
		/// "A", "A" against "A" gives null.
		/// </summary>
		protected override void GetOverridesDifference([NotNull] Filter target, [NotNull] Filter otherFilter) {
			base.GetOverridesDifference(target, otherFilter);
			if (target is CollectionFilter collTarget) {
				if(otherFilter is CollectionFilter collOther) {
					if(!Filter.StringAttrsEqual(collTarget.CollectionName, collOther.CollectionName)){
						collTarget.CollectionName = Filter.FirstNotEmptyOrNull(collOther.CollectionName, collTarget.CollectionName);
					}else {
						collTarget.CollectionName = null;
					}
				}
			}
		}


		public override Boolean Equals(Object obj) => this.Equals(obj as Filter);


		public override Boolean Equals(Filter otherFilter) {
			if(otherFilter == null) {
				return false;
			}
			// This uses ordinal !=, so null and "" differ here even though AreOverridesEqual,
			// reached through base.Equals, treats them as equal.
			if(otherFilter is CollectionFilter filter) {
				if(CollectionName != filter.CollectionName) {
					return false;
				}
				return base.Equals(otherFilter);
			} else {
				return String.IsNullOrEmpty(CollectionName) && base.Equals(otherFilter);
			}
		}

		/// <summary>
		/// An empty name hashes like the base so that it matches the plain-Filter equality case in
		/// Equals.
		/// </summary>
		public override Int32 GetHashCode() => String.IsNullOrEmpty(CollectionName) ? base.GetHashCode() : HashCode.Combine(base.GetHashCode(), CollectionName);

		[return: NotNull]
		public static CollectionFilter CreateWithAttributes([NotNull] Collection collection) {
			EnsureThat.EnsureArg6.IsNotNull(collection, null, nameof(collection));
			CollectionFilter filter = new CollectionFilter();
			filter.CopyOverridesFrom(collection);
			return filter;
		}
	}
}
