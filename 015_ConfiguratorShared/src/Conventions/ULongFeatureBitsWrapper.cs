using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.Conventions;

/// <summary>
/// Feature flags a device reports as one 64-bit value; bit n of the value is the member numbered n.
/// </summary>
public abstract class ULongFeatureBitsWrapper<TFeatureBits> where TFeatureBits : Enum
{
    public ulong Value { get; private set; }

    public void Set(ulong value) => Value = value;

    public void EnableAll() => Value = ulong.MaxValue;

    public bool HasFeature(int bitNumber) => bitNumber is >= 0 and < 64 && (Value & (1UL << bitNumber)) != 0;

    public bool HasFeature(TFeatureBits feature) => HasFeature(Convert.ToInt32(feature));

    /// <summary>
    /// Numbers of the bits that are set, lowest first.
    /// </summary>
    public IEnumerable<int> GetFeatures() => Enumerable.Range(0, 64).Where(HasFeature).ToList();
}
