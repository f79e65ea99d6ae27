using System.Text;
using Configurator.Base.Communication.Commands;
using Configurator.Shared.Conventions;

namespace Configurator.Shared.Communication.Commands;

/// <summary>
/// ASCII text command, sent as written; the text carries its own ":" start and carriage return.
/// </summary>
public abstract class TextCommand(string text) : ICommand
{
    public byte[] Bytes { get; } = Encoding.ASCII.GetBytes(text);
}

public sealed class ConnectCommand() : TextCommand(":cfg_connect\r")
{
    public static readonly ConnectCommand Default = new();
}

public sealed class DisconnectCommand() : TextCommand(":cfg_disconnect\r")
{
    public static readonly DisconnectCommand Default = new();
}

/// <summary>
/// Asks for the "cfg_info:key:value" lines that FmbInfoResponse reads.
/// </summary>
public sealed class FmbInfoCommand() : TextCommand(":cfg_info\r")
{
    public static readonly FmbInfoCommand Default = new();
}

/// <summary>
/// Asks for the "TMS key:value" lines that TmsInfoResponse reads.
/// </summary>
public sealed class TmsInfoCommand() : TextCommand(":tms_info\r")
{
    public static readonly TmsInfoCommand Default = new();
}

/// <summary>
/// Asks for the Bluetooth module's "Code Version:" line.
/// </summary>
public sealed class AssetInfoCommand() : TextCommand(":cfg_assetinfo\r")
{
    public static readonly AssetInfoCommand Default = new();
}

public sealed class EnableLogCommand() : TextCommand(":cfg_log:1\r")
{
    public static readonly EnableLogCommand Default = new();
}

public sealed class DisableLogCommand() : TextCommand(":cfg_log:0\r")
{
    public static readonly DisableLogCommand Default = new();
}

/// <summary>
/// The reply is ResponseBase followed by the status number, ValueLength digits.
/// </summary>
public sealed class UartBootModeStatusCommand() : TextCommand(":cfg_uartboot\r")
{
    public static readonly UartBootModeStatusCommand Default = new();

    public string ResponseBase => "<UARTBOOT>";

    public int ValueLength => 1;
}

/// <summary>
/// Asks for every parameter; the reply is read by FmbReadConfigurationResponse.
/// </summary>
public sealed class FmbReadConfigurationCommand() : TextCommand(":cfg_read\r")
{
    public static readonly FmbReadConfigurationCommand Default = new();
}

/// <summary>
/// ":cfg_simpin:operation,current PIN,new PIN", the operation as its SimPinOperationCode number.
/// </summary>
public sealed class SimPinOperationCommand(SimPinOperationCode operationCode, string currentPin, string newPin)
    : TextCommand($":cfg_simpin:{(int)operationCode},{currentPin},{newPin}\r");
