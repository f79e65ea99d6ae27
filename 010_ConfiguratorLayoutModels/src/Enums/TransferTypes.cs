/*
 * Transfer direction flags; UploadDownload equals Download | Upload (1 | 2 = 3).
 */
using System;
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Enums;

[JsonConverter(typeof(JsonStringEnumConverter))]
[Flags]
public enum TransferTypes
{
    None = 0,
    Download = 1,
    Upload = 2,
    UploadDownload = 3
}
