/*
 * Holds a process-wide shutdown flag that any code can read or set.
 */
namespace ConfiguratorReact.ElectronNET
{
    public static class AppState
    {
        public static bool IsShuttingDown { get; set; }
    }
}
