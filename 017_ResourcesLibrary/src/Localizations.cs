/*
 * Gives each resource family a lazily built ResourceManager that reads localized resources from
 * this assembly.
 */
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace ResourcesLibrary;

public class Localizations
{
    private readonly string _familyName;
    private ResourceManager? _resourceMan;
    
    public Localizations(string familyName)
    {
        _familyName = familyName;
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public ResourceManager ResourceManager
    {
        get
        {
            // Built on first access and reused afterwards; family "Default" gives base name
            // ResourcesLibrary.Configurations.Default.localization.Localizations.
            _resourceMan ??= new ResourceManager($"ResourcesLibrary.Configurations.{_familyName}.localization.Localizations", typeof(Localizations).Assembly);
            return _resourceMan;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture { get; set; } = global::System.Globalization.CultureInfo.CurrentCulture;
}
