using System;
using System.Linq;
using ContainerReader = Jalterex.Firmware.FrameContainer;
using XimMinifier = Jalterex.Firmware.XimMinifier.FirmwareMinifier;

namespace Configurator.Firmware.Update.Reader
{
    public static class XimMinificator
    {
        public static ContainerReader ExtractMinifiedContainer(ContainerReader fullContainer)
        {
            byte[] fullImage = fullContainer.Image.Array;
            int imageStart = fullContainer.Image.Offset;
            // Image is a segment, so the bytes outside its offset and count belong to something else; only
            // the part covered by the segment is handed to the minifier.
            byte[] fileWithOffset = fullImage
                                       .Skip(imageStart)
                                       .Take(fullContainer.Image.Count)
                                       .ToArray();

            using var minifier = XimMinifier.FromByteArray(fileWithOffset);

            byte[] minifiedContainerImage = minifier.Minify();

            // Only the image is replaced by the minified bytes; version, ids, devices, firmwares,
            // properties and frames are carried over from the full container.
            return new ContainerReader(
                version: fullContainer.Version,
                deviceId: fullContainer.DeviceId,
                specId: fullContainer.SpecId,
                image: new ArraySegment<byte>(minifiedContainerImage),
                devices: fullContainer.Devices,
                firmwares: fullContainer.Firmwares,
                properties: fullContainer.Properties,
                frames: fullContainer.Frames
            );
        }
    }
}
