namespace Configurator.Shared.Helpers.Enums.FileManagement
{
    /// <summary>
    /// Byte command codes; values are explicit.
    /// </summary>
    public enum FileManagementCommand : byte
    {
        RemoveFile = 0,
        UploadFile = 1,
        DownloadFile = 2,
        ListDirectory = 3,
        FileInfo = 4,

        // The names other parts read for the same values.
        DeleteFile = RemoveFile,
        GetFile = DownloadFile,
    }

    /// <summary>
    /// Parameter ids start at 1, not zero.
    /// </summary>
    public enum FileManagementRequestParameter : short
    {
        RequestingPath = 1,
        FileSize = 2,
        NumberOfExpectedPackets = 3,
        PayloadChunckSize = 4,
        FileCrc = 5,
        Upload = 6,
        Download = 7,

        /// <summary>
        /// Asks for the directory listing of the dump files.
        /// </summary>
        GetDirParamters = 8,

        // The names other parts read for the same values.
        FullFilePath = RequestingPath,
    }

    /// <summary>
    /// Serialized as member names in JSON, so renaming a member changes the wire text.
    /// </summary>
    [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter))]
    public enum FileManagementRequestParameterDownloadValue : byte
    {
        All = 0,

        ContinuousLog = 1,

        RootCertificate = 2,

        DeviceCertificate = 3,

        DevicePrivateKey = 4,

        // The names other parts read for the same values.
        ServerFile = RootCertificate,
        ClientFile = DeviceCertificate,
        ServerCrlFile = DevicePrivateKey,
    }

    /// <summary>
    /// Single bits that combine.
    /// </summary>
    public enum FolderItemType
    {
        ReadOnly = 0x01,
        Hidden = 0x02,
        System = 0x04,
        VolumeId = 0x08,
        Directory = 0x10,
        Archive = 0x20,
        /// <summary>
        /// LongFileName is the OR of the first four bits, 0x0F; test it by exact equality, since
        /// HasFlag also matches any value with more bits set.
        /// </summary>
        LongFileName = ReadOnly | Hidden | System | VolumeId
    }
}
