namespace Configurator.Shared.Configuration;

/// <summary>
/// How this instance of the configurator runs: the release environment and whether it is the
/// desktop application or a web server.
/// </summary>
public class BasicDralavoConfiguration
{
    public DralavoEnvironment Environment { get; set; }

    public bool IsDesktopApplication { get; set; }

    /// <summary>
    /// Leaves out the menus meant only for evaluation devices.
    /// </summary>
    public bool HideEvaluationMenus { get; set; }
}
