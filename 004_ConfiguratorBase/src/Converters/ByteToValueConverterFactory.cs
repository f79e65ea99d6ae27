namespace Configurator.Base.Converters;

public interface IByteToValueConverter
{
    object Convert(byte[] bytes);
}

/// <summary>
/// Converters that read a big-endian number of the requested type from the start of a byte array.
/// </summary>
public sealed class ByteToValueConverterFactory
{
    public static ByteToValueConverterFactory Default { get; } = new();

    private static readonly Dictionary<Type, Func<byte[], object>> Readers = new()
    {
        [typeof(short)] = b => EndianBitConverter.Big.ToInt16(b),
        [typeof(ushort)] = b => EndianBitConverter.Big.ToUInt16(b),
        [typeof(int)] = b => EndianBitConverter.Big.ToInt32(b),
        [typeof(uint)] = b => EndianBitConverter.Big.ToUInt32(b),
        [typeof(long)] = b => EndianBitConverter.Big.ToInt64(b),
        [typeof(ulong)] = b => EndianBitConverter.Big.ToUInt64(b),
    };

    /// <summary>
    /// A type not listed throws KeyNotFoundException. Get&lt;ushort&gt;() turns { 0x01, 0x02 } into
    /// 258 (0x0102).
    /// </summary>
    public IByteToValueConverter Get<T>() => new Converter(Readers[typeof(T)]);

    private sealed class Converter(Func<byte[], object> read) : IByteToValueConverter
    {
        /// <summary>
        /// The value comes back boxed, as the type asked for in Get&lt;T&gt;.
        /// </summary>
        public object Convert(byte[] bytes) => read(bytes);
    }
}
