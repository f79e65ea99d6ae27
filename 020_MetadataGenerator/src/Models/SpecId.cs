using System;

namespace MetadataGenerator.Models;

/// <summary>
/// Identifies a spec folder by the spec's numeric id and its UUID; equal pairs are the same key.
/// </summary>
public record SpecId(int Id, Guid Uuid);
