namespace Configurator.LayoutModels.Collection;

/// <summary>
/// Bit arithmetic for collection masks, whose set bits mark the valid combination numbers.
/// </summary>
internal static class BitCalculator
{
    /// <summary>
    /// Bits needed to write the value: 0x8A needs 8.
    /// </summary>
    public static int CountRequiredBits(int value) => 32 - System.Numerics.BitOperations.LeadingZeroCount((uint)value);

    public static bool GetNthBit(int value, int n) => ((value >> n) & 1) == 1;

    /// <summary>
    /// In how many of the mask's combinations the bit numbered value is set.
    /// </summary>
    public static int GetValueOccurrenceByMask(int mask, int value) =>
        Enumerable.Range(0, CountRequiredBits(mask)).Count(x => GetNthBit(mask, x) && GetNthBit(x, value));
}
