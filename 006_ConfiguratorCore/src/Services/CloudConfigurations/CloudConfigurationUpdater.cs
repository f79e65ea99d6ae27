using Microsoft.Extensions.Hosting;
using NLog;

namespace Configurator.Core.Services.CloudConfigurations;

/// <summary>
/// Fetches new cloud configurations when the program starts and every few hours after; they are
/// used from the next time configurations are loaded.
/// </summary>
public class CloudConfigurationUpdater : BackgroundService
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private static readonly TimeSpan Interval = TimeSpan.FromHours(6);

    private readonly CloudConfigurationService _cloudConfigurationService;

    public CloudConfigurationUpdater(CloudConfigurationService cloudConfigurationService)
    {
        _cloudConfigurationService = cloudConfigurationService;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var updated = await _cloudConfigurationService.UpdateAsync(stoppingToken);
                Logger.Info($"Cloud configurations checked, {updated} updated");
                await Task.Delay(Interval, stoppingToken);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}
