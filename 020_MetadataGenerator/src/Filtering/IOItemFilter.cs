/*
 * Filter for IOItem components that adds Name and SmsEventId as XML attributes to the base filter
 * overrides. FilteringHelpers.CreateFilterWithAttributes routes IOItem components to
 * CreateWithAttributes, which fills a new filter from the item.
 */
using EnsureThat;
using JetBrains.Annotations;
using MetadataGenerator.Base;
using System.Xml.Serialization;

namespace MetadataGenerator.Filtering
{
    public class IOItemFilter : Filter
    {
        [XmlAttribute("Name")]
        [UsedImplicitly]
        public string? Name { get; set; }

        [XmlAttribute("SmsEventId")]
        [UsedImplicitly]
        public string? SmsEventId { get; set; }

        public new static Filter CreateWithAttributes([NotNull] IOItem ioItem)
        {
            Ensure.That(ioItem, nameof(ioItem)).IsNotNull();

            IOItemFilter filter = new IOItemFilter();
            filter.CopyOverridesFrom(ioItem);
            return filter;
        }

        /// <summary>
        /// Base overrides are copied first. For a component that is not an IOItem, Name and
        /// SmsEventId keep their current values.
        /// </summary>
        public override void CopyOverridesFrom([NotNull] Component component)
        {
            base.CopyOverridesFrom(component);
            if (component is IOItem ioItem)
            {
                Name = ioItem.Name;
                SmsEventId = ioItem.SmsEventId;
            }
        }
    }
}
