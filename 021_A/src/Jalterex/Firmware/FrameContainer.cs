using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

#nullable disable
namespace Jalterex.Firmware;

/// <summary>
/// One frame of a container file: its id and its bytes inside the file.
/// </summary>
public readonly record struct Frame(ushort Id, ArraySegment<byte> Data);

/// <summary>
/// A firmware file read as a run of frames, each a little-endian 2-byte id and 4-byte length
/// followed by that many bytes. Known ids fill the typed members; every frame stays in Frames.
/// </summary>
public sealed class FrameContainer
{
	public const ushort VersionFrame = 1, DeviceIdFrame = 2, SpecIdFrame = 3, ImageFrame = 4, DeviceFrame = 5, FirmwareFrame = 6, PropertyFrame = 7;

	public FrameContainer(Version version, int? deviceId, int? specId, ArraySegment<byte> image, IReadOnlyList<int> devices,
		IReadOnlyList<Version> firmwares, IReadOnlyDictionary<string, string> properties, IReadOnlyList<Frame> frames)
	{
		Version = version;
		DeviceId = deviceId;
		SpecId = specId;
		Image = image;
		Devices = devices;
		Firmwares = firmwares;
		Properties = properties;
		Frames = frames;
	}

	public Version Version { get; }

	public int? DeviceId { get; }

	public int? SpecId { get; }

	/// <summary>
	/// The firmware image, a segment of the file's bytes.
	/// </summary>
	public ArraySegment<byte> Image { get; }

	public IReadOnlyList<int> Devices { get; }

	public IReadOnlyList<Version> Firmwares { get; }

	public IReadOnlyDictionary<string, string> Properties { get; }

	public IReadOnlyList<Frame> Frames { get; }

	/// <summary>
	/// Returns null when the bytes are not a run of whole frames or hold no image.
	/// </summary>
	public static FrameContainer FromBytes(byte[] bytes)
	{
		Version version = null;
		int? deviceId = null, specId = null;
		ArraySegment<byte>? image = null;
		var devices = new List<int>();
		var firmwares = new List<Version>();
		var properties = new Dictionary<string, string>();
		var frames = new List<Frame>();
		for (int offset = 0; offset < bytes.Length;)
		{
			if (bytes.Length - offset < 6)
			{
				return null;
			}
			ushort id = BinaryPrimitives.ReadUInt16LittleEndian(bytes.AsSpan(offset));
			uint length = BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(offset + 2));
			offset += 6;
			if (length > (uint)(bytes.Length - offset))
			{
				return null;
			}
			var data = new ArraySegment<byte>(bytes, offset, (int)length);
			offset += (int)length;
			frames.Add(new Frame(id, data));
			string text = Encoding.UTF8.GetString(data);
			switch (id)
			{
				case VersionFrame when Version.TryParse(text, out var v):
					version = v;
					break;
				case DeviceIdFrame when length == 4:
					deviceId = BinaryPrimitives.ReadInt32LittleEndian(data);
					break;
				case SpecIdFrame when length == 4:
					specId = BinaryPrimitives.ReadInt32LittleEndian(data);
					break;
				case ImageFrame:
					image = data;
					break;
				case DeviceFrame when length == 4:
					devices.Add(BinaryPrimitives.ReadInt32LittleEndian(data));
					break;
				case FirmwareFrame when Version.TryParse(text, out var f):
					firmwares.Add(f);
					break;
				case PropertyFrame when text.IndexOf('=') > 0:
					properties[text[..text.IndexOf('=')]] = text[(text.IndexOf('=') + 1)..];
					break;
			}
		}
		return image is null ? null : new FrameContainer(version, deviceId, specId, image.Value, devices, firmwares, properties, frames);
	}
}
