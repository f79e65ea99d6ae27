#nullable disable
using System.Linq;
using MetadataGenerator.Metadata.ModelBases;
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.Collections;

namespace MetadataGenerator.Metadata.ModelBases
{
    /// <summary>
    /// Данные о layout, содержащего внутри себя layout. Например: Block { GroupBox { Parameter, Parameter }}
    /// </summary>
    public abstract class SwitchableLayoutBase : LayoutBase
    {
        /// <summary>
        /// Used for collection components
        /// </summary>
        [XmlAttribute]
        public int SwitchId { get; set; }

        /// <summary>
        /// Used for collection components with view components
        /// </summary>
        [XmlAttribute]
        public string SwitchValue { get; set; }

        /// <summary>
        /// Used for collection components with view components
        /// </summary>
        [XmlAttribute]
        public string SwitchDefaultValue { get; set; }

        /// <summary>
        /// Used for collection components with view components
        /// </summary>
        [XmlAttribute]
        public string SwitchOffValue { get; set; }

        /// <summary>
        /// Used for collection components with view components
        /// </summary>
        [XmlAttribute]
        public string SwitchOnValue { get; set; }

        /// <summary>
        /// 26.0.9: Used for collection components with view components
        /// </summary>
        [XmlAttribute]
        public string DynamicSwitchId { get; set; }

        /// <summary>
        /// Used for collection components
        /// </summary>
        public Component SwitchComponent { get; set; }

        /// <summary>
        /// Used to set the minimum and current value of a collection item.
        /// Only used with switched collection components
        /// </summary>
        public void SetupSwitch(Component component)
        {
            // 26.0.9: Exclude dynamic switch id in an attempt to set the switch value
            if (SwitchId == 0 && string.IsNullOrEmpty(DynamicSwitchId))
            {
                // Nothing is set when neither a switch id nor a dynamic switch id is given, so
                // such layouts serialize without switch values.
                return;
            }

            // With no linked component or no default, the switch falls back to a plain 0/1 toggle
            // that starts on, and SwitchComponent stays unset.
            if (component?.Default == null)
            {
                SwitchValue = "0";
                SwitchDefaultValue = "1";
                SwitchOffValue = "0";
                SwitchOnValue = "1";
                return;
            }

            SwitchComponent = component;
            SwitchValue = component.Default;
            SwitchOffValue = "0";
            // SwitchOnValue still holds whatever was deserialized, so an explicit on value from
            // the XML becomes the default; when it is empty the default is filled in below.
            SwitchDefaultValue = SwitchOnValue;

            if (string.IsNullOrEmpty(SwitchOnValue))
            {
                SetupSwitchValues(component);
            }
        }

        private void SetupSwitchValues(Component component)
        {
            if (component?.CollectionConfig?.CollectionItems?.Any() == true)
            {
                int offValue = component.CollectionConfig.CollectionItems.Min(c => c.Value);
                // On is the smallest value above the minimum, e.g. items 2, 5, 9 give off "2" and
                // on "5"; a single item makes on equal off.
                var items = component.CollectionConfig.CollectionItems.Where(c => c.Value > offValue);
                int onValue = items.Any() ? items.Min(c => c.Value) : offValue;
                SwitchOffValue = offValue.ToString();
                SwitchOnValue = onValue.ToString();
                SwitchDefaultValue = onValue.ToString();
                return;
            }

            // Without collection items, a default of "0" or a missing default maps on to "1"; any
            // other default, such as "3", is itself used as the on value.
            SwitchOnValue = (component?.Default ?? "0") == "0"
                ? "1"
                : component?.Default ?? "0";
            SwitchDefaultValue = SwitchOnValue;
        }
    }
}
