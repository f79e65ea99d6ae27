using Configurator.Base.Converters;
using Xunit;

namespace Configurator.Tests.ConfiguratorBase;

public class EndianBitConverterTests
{
    [Fact]
    public void Writes_and_reads_the_most_significant_byte_first()
    {
        Assert.Equal([0, 0, 0, 1], EndianBitConverter.Big.GetBytes(1));
        // Reading starts at offset 1, skipping 0xFF: bytes 01 02 give 0x0102.
        Assert.Equal(0x0102, EndianBitConverter.Big.ToUInt16([0xFF, 0x01, 0x02], 1));
        Assert.Equal(-2L, EndianBitConverter.Big.ToInt64(EndianBitConverter.Big.GetBytes(-2L)));
        // Three bytes are too few for an Int32.
        Assert.Throws<ArgumentOutOfRangeException>(() => EndianBitConverter.Big.ToInt32([1, 2, 3]));
    }

    [Fact]
    public void Writes_bytes_as_hex_and_as_latin1_text()
    {
        // Output is upper case with a 0x prefix. Empty input gives an empty string, with no
        // prefix.
        Assert.Equal("0x0AFF", EndianBitConverter.ToHexString([0x0A, 0xFF]));
        Assert.Equal(string.Empty, EndianBitConverter.ToHexString([]));
        // Each byte maps to the char of the same code, so 0xFF becomes U+00FF.
        Assert.Equal("A\u00FF", EndianBitConverter.ToStringValue([0x41, 0xFF]));
    }
}
