namespace Configurator.Base.Communication.Commands;

/// <summary>
/// A request as the bytes written to the device.
/// </summary>
public interface ICommand
{
    byte[] Bytes { get; }
}
