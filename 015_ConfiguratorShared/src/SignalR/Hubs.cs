/*
 * Hub name strings, kept in one place so every use agrees.
 */
namespace Configurator.Shared.SignalR
{
    public static class Hubs
    {
        public const string ApplicationHubName = "applicationHub";
        public const string TerminalHubName = "terminalHub";
    }
}
