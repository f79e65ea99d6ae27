using Configurator.Core.Services.AutoUpdate;
using Microsoft.Extensions.Hosting;

namespace ConfiguratorReact.ElectronNET.Updater;

/// <summary>
/// Starts the updater with the host and checks once for an update; the updater keeps that first
/// check's result for the life of the program.
/// </summary>
public class DralavoAutoUpdater(IDralavoUpdaterService updaterService) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        updaterService.Startup();
        await updaterService.CheckForNewUpdateAsync(stoppingToken);
    }
}
