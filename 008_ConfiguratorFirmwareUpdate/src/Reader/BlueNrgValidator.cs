/*
 * Recognises a BLUENRG firmware file from its raw bytes and, on success, records the system
 * version found in its header. ValidateFile walks the fixed header, skips any extra header bytes
 * and the main frame, then reads the trail magic and checks both magics and the declared lengths
 * against the file size. ExtractBlueNrgContainer copies a container with this parsed version, so
 * it belongs after a successful ValidateFile; before that, Version is null.
 */
using System;
using System.IO;
using ContainerReader = Jalterex.Firmware.FrameContainer;

namespace Configurator.Firmware.Update.Reader
{
    public class BlueNrgValidator
    {
        private const uint HeadMagic = 0x96f3b83d;
        private const ushort TrailMagic = 0x6907;
        private readonly byte[] _fileArray;
        /// <summary>
        /// Set only when ValidateFile succeeds; a later failed call leaves the earlier value in
        /// place.
        /// </summary>
        public Version Version { get; private set; }


        public BlueNrgValidator(byte[] fileArray)
        {
            _fileArray = fileArray;
        }

        /// <summary>
        /// Validates whole file, if its BLUENRG and parses version and main frame length from file
        /// </summary>
        /// <returns>Boolean telling if whole file is BLUENRG file</returns>
        public bool ValidateFile()
        {
            try
            {
                // A read past the end of a short file throws, and the catch below turns that into
                // false.
                using var bufferedReader = new BinaryReader(new MemoryStream(_fileArray));
                //head part
                var magic = bufferedReader.ReadUInt32();
                bufferedReader.ReadUInt32();
                var headerLength = bufferedReader.ReadUInt16();
                var trailLength = bufferedReader.ReadUInt16();
                var mainFrameLength = bufferedReader.ReadUInt32();
                bufferedReader.ReadUInt32();
                byte systemVersionMajor = bufferedReader.ReadByte();
                byte systemVersionMinor = bufferedReader.ReadByte();
                ushort systemVersionPatch = bufferedReader.ReadUInt16();
                bufferedReader.ReadUInt32();
                bufferedReader.ReadUInt32();

                // The fields read above take 32 bytes, so this counts the extra header bytes
                // before the main frame: headerLength 40 skips 8 bytes, and a value under 32 skips
                // none.
                var mainFrameStart = headerLength - 32;
                if (mainFrameStart > 0)
                {
                    bufferedReader.ReadBytes(mainFrameStart);
                }

                bufferedReader.ReadBytes((int)mainFrameLength);
                //trail part
                var tailMagic = bufferedReader.ReadUInt16();

                // The magics are checked only after every read, so a file too short to reach the
                // trail fails through the exception instead.
                if (magic != HeadMagic)
                {
                    return false;
                }

                if (tailMagic != TrailMagic)
                {
                    return false;
                }

                if ((long)(headerLength + mainFrameLength + trailLength) > _fileArray.Length)
                {
                    // BLUENRG file maybe has issues
                    return false;
                }

                // The 16-bit patch becomes the Build part of the Version.
                Version = new Version(systemVersionMajor, systemVersionMinor, systemVersionPatch);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public ContainerReader ExtractBlueNrgContainer(ContainerReader fullContainer)
        {
            return new ContainerReader(
                version: Version,
                deviceId: fullContainer.DeviceId,
                specId: fullContainer.SpecId,
                image: fullContainer.Image,
                devices: fullContainer.Devices,
                firmwares: fullContainer.Firmwares,
                properties: fullContainer.Properties,
                frames: fullContainer.Frames
            );
        }
    }
}
