/*
 * Holds a primary and a recovery password string for an API request, set only through a
 * constructor or an object initializer; one constructor fills a single slot chosen by a
 * configuration key type.
 */
using Configurator.Shared.Configuration;
using Newtonsoft.Json;

namespace Configurator.Shared.Models.ApiRequest;

public record PasswordInfo
{
    private readonly string _primary;

    private readonly string _recovery;
    
    public PasswordInfo()
    {
        Primary = default;

        Recovery = default;
    }

    public PasswordInfo(string primary, string recovery = default)
    {
        Primary = primary;

        Recovery = recovery;
    }

    /// <summary>
    /// Only the matching property gets the message; the other stays null, and any other key value
    /// leaves both null.
    /// </summary>
    public PasswordInfo(ConfigurationKeyType keyNo, string message = default) 
    {
        switch (keyNo)
        {
            case ConfigurationKeyType.Primary:
                Primary = message;
                break;
            case ConfigurationKeyType.Recovery:
                Recovery = message;
                break;
        };
    }

    public string Primary
    {
        get =>  _primary;
        // Init writes the readonly field, so the value can't change after initialization.
        init => _primary = value;
    }

    public string Recovery
    {
        get => _recovery;
        init => _recovery = value;
    }
}
