using System;
using System.IO;
using System.Reflection;

namespace Configurator.Shared.Utils;

public static class AssemblyHelpers
{
    /// <summary>
    /// When the assembly was built, read as its file's last write time (UTC).
    /// </summary>
    public static DateTime GetBuildDateUtc(Assembly assembly) => File.GetLastWriteTimeUtc(assembly.Location);
}
