namespace Configurator.Base.Communication;

/// <summary>
/// CRC-16/ARC (reflected polynomial 0xA001, initial value 0) over the bytes given.
/// </summary>
public static class Crc16
{
    private static readonly ushort[] Table = CreateTable();

    /// <summary>
    /// Empty input gives 0. The ASCII bytes "123456789" give 0xBB3D.
    /// </summary>
    public static ushort ComputeChecksum(ReadOnlySpan<byte> bytes)
    {
        ushort crc = 0;
        foreach (var b in bytes)
        {
            // One table lookup replaces eight bit steps for each byte.
            crc = (ushort)((crc >> 8) ^ Table[(crc ^ b) & 0xFF]);
        }

        return crc;
    }

    private static ushort[] CreateTable()
    {
        var table = new ushort[256];
        for (var i = 0; i < table.Length; i++)
        {
            var value = (ushort)i;
            for (var bit = 0; bit < 8; bit++)
            {
                // Shifts right and applies the polynomial whenever the bit shifted out was set.
                value = (value & 1) != 0 ? (ushort)((value >> 1) ^ 0xA001) : (ushort)(value >> 1);
            }

            table[i] = value;
        }

        return table;
    }
}
