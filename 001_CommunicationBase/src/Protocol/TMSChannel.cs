namespace Communication.Base.Protocol;

/// <summary>
/// The channel byte of a TMS frame.
/// </summary>
public enum TMSChannel : byte
{
    Text = 1,
    Proto = 2,
    FileTransfer = 3
}
