/*
 * Running and Stop are both 0, so casting between these two enums by value inverts the meaning.
 */
namespace Configurator.Shared.Device.CurrentDeviceUpdateService.Enums
{
    public enum CurrentDeviceUpdateServiceCurrentState
    {
        Running,
        Stopped,
    }

    public enum CurrentDeviceUpdateServiceState
    {
        Stop,
        Run,
    }
}
