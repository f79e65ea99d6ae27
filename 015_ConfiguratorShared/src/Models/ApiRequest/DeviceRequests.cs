using Configurator.Base.Communication;

namespace Configurator.Shared.Models.ApiRequest;

public record ConnectRequest(string Port, ConnectionType ConnectionType, bool ReturnWithParameters = false);

public record EnterPasswordRequest(string Port, string Password);

public record EnterUnlockCodeRequest(string Port, string UnlockCode);

public record ChangePasswordRequest(string CurrentPassword, string NewPassword);

/// <summary>
/// Keeps writing the debug port's text to the given file.
/// </summary>
public record KeepDebugLogRequest(string Port, string LogFilePath);

public record StopDebugLogRequest(string Port);

/// <summary>
/// A text command typed in the terminal for the connected device.
/// </summary>
public record SendCommandToDeviceRequest(string Port, string Command);
