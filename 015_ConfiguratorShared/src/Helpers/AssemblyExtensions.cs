using System;
using System.Reflection;

namespace Configurator.Shared.Helpers;

public static class AssemblyExtensions
{
    /// <summary>
    /// An assembly built without a version reads as 0.0.0.
    /// </summary>
    public static Version GetVersion(this Assembly assembly) => assembly.GetName().Version ?? new Version(0, 0, 0);
}
