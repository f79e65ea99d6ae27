using Configurator.Shared.Conventions;

namespace Configurator.Shared.Hardware;

/// <summary>
/// Both classes only bind the ulong wrapper to a bit enum.
/// </summary>
public class FwHwFeatures : ULongFeatureBitsWrapper<FwHwFeatureBits>
{
}

public class TetraFeatures : ULongFeatureBitsWrapper<TetraFeatureBits>
{
}
