/*
 * Opens a resource embedded in this assembly by a path relative to this class's namespace, and
 * throws when no resource matches.
 */
using System;
using System.IO;
using System.Reflection;

namespace Configurator.Core.EmbeddedResources
{
    internal static class EmbeddedResourcesManager
    {
        /// <summary>
        /// Manifest resource names are dot-qualified, so a path such as "Data.file.json" is looked
        /// up under this namespace followed by a dot.
        /// </summary>
        private static readonly string RootPath = $"{typeof(EmbeddedResourcesManager).Namespace}.";

        public static Stream GetStream(string resourcePath)
        {
            var path = RootPath + resourcePath;

            var executingAssembly = Assembly.GetExecutingAssembly();
            var stream = executingAssembly.GetManifestResourceStream(path);
            
            if (stream == null)
                throw new ArgumentException($"Resource stream {path} was not found in {executingAssembly.FullName}");

            // The caller owns the returned stream and must dispose it.
            return stream;
        }
    }
}
