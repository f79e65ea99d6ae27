// Stands in for an FMB tracker's certificates and the downloads it cannot give: certificates are
// files whose name tells their slot (a ".pem" server CA, a ".pem.crt" client certificate, a
// ".pem.key" its key), and a download asking for a slot is answered with the path of the
// certificate in it, or that there is none; a download of a file that is not there is answered so,
// with the fields of a download's answer empty.
using System.Text;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Helpers.Enums.FileManagement;

namespace Tracker;

public partial class FmbTracker
{
    private static readonly Dictionary<FileManagementRequestParameterDownloadValue, string> CertificateEndings = new()
    {
        [FileManagementRequestParameterDownloadValue.RootCertificate] = ".pem",
        [FileManagementRequestParameterDownloadValue.DeviceCertificate] = ".pem.crt",
        [FileManagementRequestParameterDownloadValue.DevicePrivateKey] = ".pem.key",
    };

    private (ResponseId, byte[]) CertificateSlot(byte slot) =>
        CertificateEndings.TryGetValue((FileManagementRequestParameterDownloadValue)slot, out var ending)
        && State.Files.Keys.FirstOrDefault(path => path.EndsWith(ending, StringComparison.Ordinal)) is { } path
            ? FileReply(FileManagementCommand.DownloadFile, ReturnCode.Success, Field((short)FileManagementRequestParameter.RequestingPath, Encoding.ASCII.GetBytes(path)))
            : FileReply(FileManagementCommand.DownloadFile, ReturnCode.FileWasNotFound);

    private static (ResponseId, byte[]) MissingDownload() =>
        FileReply(FileManagementCommand.DownloadFile, ReturnCode.FileWasNotFound, Field(4, new byte[4]), Field((short)DataType.DownloadFileSize, new byte[2]),
            Field((short)DataType.DownloadCRC16, new byte[2]), Field((short)DataType.DataTransferProtocolId, EndianBitConverter.Big.GetBytes(1u)));
}
