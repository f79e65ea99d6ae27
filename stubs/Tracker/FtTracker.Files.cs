// Stands in for an FT tracker's files as the command page uploads them: a file of any type but
// firmware is taken to a path that is free, and kept there once all of it has come.
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class FtTracker
{
    private FileStatus UploadStatus(FileUploadRequest upload) =>
        upload.FileType == FileType.Firmware ? FileStatus.Ok
        : string.IsNullOrEmpty(upload.FilePath) ? FileStatus.Error
        : State.Files.ContainsKey(upload.FilePath) ? FileStatus.Exists
        : FileStatus.Ok;

    /// <summary>
    /// A firmware image runs on restart; a file is kept at its path.
    /// </summary>
    private void KeepUpload(FileUploadRequest upload)
    {
        if (upload.FileType == FileType.Firmware)
            State.Restart(_upload);
        else
            State.Files[upload.FilePath] = ((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), _upload.ToArray());
    }
}
