using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Configurator.Base.Converters;
using Configurator.Shared.Helpers.Enums.FileManagement;

namespace Configurator.Shared.Communication;

/// <summary>
/// Payload of a file management command: the command byte, then each parameter.
/// </summary>
public sealed class FileManagement(FileManagementCommand command, IReadOnlyList<FileManagementParameter> parameters)
{
    public byte[] ToBytes() => parameters.SelectMany(p => p.ToBytes()).Prepend((byte)command).ToArray();
}

/// <summary>
/// One parameter as the replies lay out their fields: 2-byte big-endian id, 1-byte value length,
/// then the value.
/// </summary>
public sealed class FileManagementParameter(FileManagementRequestParameter id, FileManagementParameterValue value)
{
    public byte[] ToBytes()
    {
        var valueBytes = value.Bytes;
        if (valueBytes.Length > byte.MaxValue)
        {
            throw new ArgumentOutOfRangeException(nameof(value), valueBytes.Length, "Value is longer than 255 bytes");
        }

        return [..EndianBitConverter.Big.GetBytes((short)id), (byte)valueBytes.Length, ..valueBytes];
    }
}

public abstract class FileManagementParameterValue
{
    public abstract byte[] Bytes { get; }
}

/// <summary>
/// A parameter value: numbers big-endian, text as ASCII.
/// </summary>
public sealed class FileManagementParameterValue<T> : FileManagementParameterValue
{
    private FileManagementParameterValue(byte[] bytes)
    {
        Bytes = bytes;
    }

    public override byte[] Bytes { get; }

    public static FileManagementParameterValue<T> Create(T value) => new(value switch
    {
        byte b => [b],
        ushort s => EndianBitConverter.Big.GetBytes(s),
        uint i => EndianBitConverter.Big.GetBytes(i),
        string text => Encoding.ASCII.GetBytes(text),
        _ => throw new NotSupportedException($"{typeof(T).Name} parameter values are not sent"),
    });
}
