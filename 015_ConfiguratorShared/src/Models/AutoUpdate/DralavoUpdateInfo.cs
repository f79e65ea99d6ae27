using System;

namespace Configurator.Shared.Models.AutoUpdate;

/// <summary>
/// Whether a program update is available, and its release date, download size and version.
/// </summary>
public record DralavoUpdateInfo(bool Available, DateTime ReleaseDate, string Size = null, string Version = null);
