/*
 * Models one configurable device parameter as a layout node that can be translated, validated,
 * disabled and made to depend on other parameters. It serializes polymorphically, with the
 * geofence item subclasses. Each instance draws a process-wide unique Index when it is
 * constructed. Default, ParameterValue and ComponentType compute fallbacks when nothing was
 * stored. Translate fills Label, Name, Tooltip and Placeholder from the translator and appends
 * units. TranslateWithChildren then reaches the nested elements, including the components that
 * ChildElements builds from ListConfig.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Collection;
using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Localization;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.List;
using Configurator.Shared.Web;
using Configurator.Shared.Web.Extensions;
using Configurator.StaticResources;

namespace Configurator.LayoutModels;

// The serializer writes these discriminator values, so a Component-typed value deserializes back
// to the listed concrete subclass. By default the serializer rejects a runtime subtype that is not
// registered here.
[JsonDerivedType(typeof(Component), typeDiscriminator: "base")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoItem), typeDiscriminator: "geoItem")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoPriority), typeDiscriminator: "priority")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoGenerateEvent), typeDiscriminator: "generateEvent")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoDelay), typeDiscriminator: "delay")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoEventualRecords), typeDiscriminator: "eventualRecords")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoFrameBorder), typeDiscriminator: "frameBorder")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoLatitude), typeDiscriminator: "latitude")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoLongitude), typeDiscriminator: "longitude")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoMaxSpeed), typeDiscriminator: "maxSpeed")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoOverspeeding), typeDiscriminator: "overspeeding")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoPolygon), typeDiscriminator: "polygon")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoRadius), typeDiscriminator: "radius")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoSendSmsTo), typeDiscriminator: "smsSendTo")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoShapeType), typeDiscriminator: "shapeType")]
[JsonDerivedType(typeof(Geofence.GeozoneItems.GeoSmsText), typeDiscriminator: "smsText")]

[DebuggerDisplay("ParameterId={" + nameof(ParameterId) + "}")]
public class Component : Localized, ILayoutElement, IDisablable, IDependable, IValidatable, IWithAvlId
{
    // Used to populate the Index property uniquely across multiple LayoutInfo objects for the same device.
    private static int _uniqueIndexSeed = 0;

    // The TextMaxLength initializer and its DefaultValue attribute both use this constant, so the
    // two stay equal.
    private const int DefaultTextMaxLength = 160;
    // This is zero, the same value TextMinLength holds as an int with no initializer.
    private const int DefaultTextMinLength = 0;

    private int _parameterId;
    private string _default;
    private string _parameterValue;
    private ComponentType _componentType;

    public Component()
    {
        // The increment is atomic, so components constructed on different threads still get
        // distinct values, and the first instance gets 1. An Index present in the JSON is assigned
        // after construction and replaces this value.
        Index = Interlocked.Increment(ref _uniqueIndexSeed);
    }

    [JsonIgnore]
    public int Id { get; set; }

    /// <summary>
    ///     Used for ordering the components; the order may only change via JS, so a field in the JSON is required for
    ///     preserving the order.
    /// </summary>
    public int Index { get; set; }
    public int ParameterId
    {
        get => _parameterId;
        set
        {
            // Setting ParameterId overwrites any earlier DependenceName with the id's text, for
            // example 101 becomes "101". A custom DependenceName must therefore be assigned after
            // ParameterId.
            DependenceName = value.ToString();
            _parameterId = value;
        }
    }

    public string Default
    {
        // The fallback is recomputed on every read: with no stored default, a Text parameter
        // yields "" and any other type yields "0". Changing ParameterType later changes the
        // result.
        get => _default ?? (ParameterType == ParameterType.Text ? string.Empty : "0");
        set => _default = value;
    }

    public string ParameterValue
    {
        // An unset value reads as Default, which may itself be the computed fallback. For example,
        // an unset numeric parameter reads "0".
        get => _parameterValue ?? Default;
        set => _parameterValue = value;
    }

    /// <summary>
    ///     Defines the component data type. This is used for matching the component to a
    ///     JavaScript file that can manage dynamically changing component state.
    /// </summary>
    public ComponentType ComponentType
    {
        // A CollectionConfig with a non-blank Mask takes precedence. The setter still stores its
        // value, which is returned again once the Mask is blank or CollectionConfig is null.
        get => !string.IsNullOrWhiteSpace(CollectionConfig?.Mask) ? CollectionConfig.ComponentType : _componentType;
        set => _componentType = value;
    }

    public ParameterType ParameterType { get; set; }
    public int AvlId { get; set; }
    public string Label { get; set; }
    public double? Min { get; set; }
    public double? Max { get; set; }

    // These properties are used as backup references when they are dependent on another parameters Min and Max values
    public string MinId { get; set; }
    public string MaxId { get; set; }
    public double? Increment { get; set; }
    public string Units { get; set; }
    /// <summary>
    ///     Used to identify a component externally in other system parts more efficiently, rather than passing around AvlId
    ///     (which is also hard coded for numbers under 256).
    /// </summary>
    public string Guid { get; set; }


    // EXPANDABILITY
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string VisibilityDependOnId { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string VisibilityDependOnValues { get; set; }
    /// <summary>
    ///     Value containing both available and unavailable flags, the last unsigned bit is used for
    ///     showing if it is available or not.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public int VisibilityFlags { get; set; }

    #region Interface implementation

    // IDependable
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public virtual string DependenceName { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string VisibilityDependOn { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string InvisibilityDependOnValues { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string VisibilityDependOnMask { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string VisibilityDependOnIdDelta { get; set; }
    public bool IsDisabled { get; set; }
    public string Feature { get; set; }

    public string Validate { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public IEnumerable<string> ValidationMessageIds { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public object[] ValidationMessageParams { get; set; }
    public string RenderType { get; set; }
    public string ValidationMessage { get; set; }
    public string TextMask { get; set; }
    public string TextWrap { get; set; }

    [DefaultValue(DefaultTextMinLength)]
    public int TextMinLength { get; set; }

    [DefaultValue(DefaultTextMaxLength)]
    public int TextMaxLength { get; set; } = DefaultTextMaxLength;
    public CollectionConfiguration CollectionConfig { get; set; }
    public ListConfiguration ListConfig { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string ListName { get; set; }
    public string DependsOnList { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public List<ListValue> NotEmptyDependentItems { get; set; }
    public DisabledTooltip DisabledTooltip { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string GoToTooltip { get; set; }
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string EnableOnValues { get; set; }
    public string Orientation { get; set; }
    public string SourceBindToList { get; set; }
    public string Placeholder { get; set; }
    public string CollectionType { get; set; }
    public string CollectionStyle { get; set; }
    public string Path { get; set; }
    public bool AllowDelete { get; set; }
    public TransferTypes TransferType { get; set; }
    public string SupportedFormats { get; set; }
    public int ListItemNo { get; set; }
    public string IoType { get; set; }
    public string TableLocalizationKey { get; set; }
    public string ColumnLocalizationKey { get; set; }
    public string Condition { get; set; }
    public bool Switch { get; set; }
    public string ValueConverter { get; set; }
    #endregion

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements
    {
        get
        {
            if (ListConfig != null)
            {
                // ListConfig builds child components for this instance, and the ListConfig object
                // itself is appended after them as a further element.
                return ListConfig.BuildComponents(this).ConcatSafe<ILayoutElement>(ListConfig);
            }

            return ILayoutElement.NoChildren;
        }
    }

    public IEnumerable<int> DependentParameterIds { get; set; }

    public string DisableOnValues { get; set; }

    // This is the runtime class name, so a GeoRadius reports "GeoRadius". It is serialized, unlike
    // ChildElements.
    public string ElementType => GetType().Name;

    // This override never calls Localized.Translate, so Description is left untouched. The nested
    // configurations and the validation message are translated before the LocalizationKey check,
    // so they are translated even when the key is blank.
    public override void Translate(IConfigurationTranslator translator)
    {
        CollectionConfig?.Translate(translator);
        ListConfig?.Translate(translator);
        DisabledTooltip?.Translate(translator);
        ((IValidatable)this).TranslateValidationMessage(translator);

        if (string.IsNullOrWhiteSpace(LocalizationKey))
        {
            return;
        }

        var name = translator.GetString(LocalizationKey, null);
        if (string.IsNullOrEmpty(name))
        {
            // A key with no translation becomes its own text. An untranslated key "Sleep mode"
            // therefore sets Label and Name to "Sleep mode".
            name = LocalizationKey;
        }

        Label = name;
        Name = name;
        // This runs after Name is set but before the units suffix, so tooltip lookups use the bare
        // key.
        Tooltip = GetTooltip(translator);

        if (!string.IsNullOrWhiteSpace(Placeholder))
        {
            // The placeholder text serves as its own localization key and is kept when no
            // translation exists.
            Placeholder = translator.GetString(Placeholder, Placeholder);
        }

        if (!string.IsNullOrEmpty(Units))
        {
            // Units are resolved from the static resources, not the translator, and an unknown
            // unit leaves Label unchanged. If Units resolves to "s", Label "Timeout" becomes
            // "Timeout (s)". Label and Name are reset from the translator first, so repeated calls
            // do not stack the suffix.
            var translatedUnits = Resources.ResourceManager.GetString(Units);
            if (!string.IsNullOrEmpty(translatedUnits))
            {
                // Update the Label adding information to inform the user about the units of measurement
                Label += " (" + translatedUnits + ")";

                // Update the Name adding information to inform the user about the units of measurement
                Name += " (" + translatedUnits + ")";
            }
        }
    }

    public void TranslateWithChildren(IConfigurationTranslator translator)
    {
        Translate(translator);
        // This component is translated first, then each ITranslatable that FindAllElements returns
        // for it.
        foreach (var translatable in this.FindAllElements<ITranslatable>())
        {
            translatable.Translate(translator);
        }
    }

    private string GetTooltip(IConfigurationTranslator translator)
    {
        // Lookup order starts with a parameter-specific key such as "Key[ParameterId:7]
        // (Tooltip)", falling back to "".
        var tooltip = translator.GetString( $"{LocalizationKey}[ParameterId:{ParameterId}] (Tooltip)", "");
        if (string.IsNullOrEmpty(tooltip))
        {
            // The generic "Key (Tooltip)" is tried next, and the key itself comes back when it has
            // no entry.
            tooltip = translator.GetString(LocalizationKey + " (Tooltip)", LocalizationKey);
        }

        // The existing Tooltip is reached only if the translator returned null.
        tooltip ??= Tooltip;

        if (string.IsNullOrEmpty(tooltip))
        {
            tooltip = LocalizationKey;
        }

        // Append limitations
        return tooltip
            ?.Replace("{min}", ParameterType == ParameterType.Text ? TextMinLength.ToString() : Min.ToString())
            .Replace("{max}", ParameterType == ParameterType.Text ? TextMaxLength.ToString() : Max.ToString())
            .Replace("{default}", Default);
    }
}
