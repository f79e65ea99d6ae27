/*
 * Three states a configuration password can be in.
 */
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Models.Response;

public enum ConfigurationPasswordState
{
    Same,
    Set,
    Changed,
}
