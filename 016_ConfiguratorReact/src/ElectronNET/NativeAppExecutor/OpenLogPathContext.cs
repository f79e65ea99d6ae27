/*
 * Carries which kind of path to open, as a PathType value.
 */
using Configurator.Shared.Models.Enums;

namespace ConfiguratorReact.ElectronNET.NativeAppExecutor
{
    public class OpenLogPathContext
    {
        public PathType Type { get; set; }
    }
}
