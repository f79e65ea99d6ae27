namespace MetadataGenerator;

/// <summary>
/// Parameter ids of the configuration passwords; NoKeyWord stands for none.
/// </summary>
public enum Keywords
{
    NoKeyWord = 0,
    SaveKeyWord = 10,
    RecoveryKeyWord = 11
}

/// <summary>
/// Spec ids; the standard spec needs no spec documents.
/// </summary>
public enum SpecIds
{
    StandardSpecId = 1
}
