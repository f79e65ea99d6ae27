/*
 * Holds one assembly name, the kind IXmlHelper's resource loaders take.
 */
namespace Configurator.Shared.Constants
{
    public static class AssemblyConstants
    {
        public const string ResourcesLibrary = "ResourcesLibrary";
    }
}
