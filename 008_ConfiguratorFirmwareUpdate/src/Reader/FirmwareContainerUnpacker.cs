using System;
using System.IO;

using Jalterex.Firmware;
using Jalterex.Firmware.XimMinifier;

namespace Configurator.Firmware.Update.Reader;

public static class FirmwareContainerUnpacker
{
    /// <summary>
    /// Reads the file the configuration names and returns the container to send: the Bluetooth
    /// chip's when BlueNrg is set, minified when the device takes that. Null when the file cannot
    /// be read or is not such an image.
    /// </summary>
    public static FrameContainer GetFirmwareFrameContainer(FirmwareConfiguration configuration)
    {
        try
        {
            var container = FrameContainer.FromBytes(File.ReadAllBytes(configuration.FilePath));
            if (container is null || !configuration.BlueNrg)
            {
                return container is not null && configuration.SupportXimMinification ? XimMinificator.ExtractMinifiedContainer(container) : container;
            }

            var validator = new BlueNrgValidator(container.Image.ToArray());
            return validator.ValidateFile() ? validator.ExtractBlueNrgContainer(container) : null;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or FirmwareMinifierException)
        {
            return null;
        }
    }
}
