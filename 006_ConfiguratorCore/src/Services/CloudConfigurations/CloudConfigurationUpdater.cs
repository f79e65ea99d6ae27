using Microsoft.Extensions.Hosting;
using NLog;

namespace Configurator.Core.Services.CloudConfigurations;

/// <summary>
/// Fetches new cloud configurations once the program has started and every few hours after; they
/// are used from the next time configurations are loaded. The first update waits for the start, as
/// the loader reads the cloud configurations folder while the program starts and an update
/// replaces that folder.
/// </summary>
public class CloudConfigurationUpdater : BackgroundService
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    private static readonly TimeSpan Interval = TimeSpan.FromHours(6);

    private readonly CloudConfigurationService _cloudConfigurationService;
    private readonly IHostApplicationLifetime _applicationLifetime;

    public CloudConfigurationUpdater(CloudConfigurationService cloudConfigurationService, IHostApplicationLifetime applicationLifetime)
    {
        _cloudConfigurationService = cloudConfigurationService;
        _applicationLifetime = applicationLifetime;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            var started = new TaskCompletionSource();
            using (_applicationLifetime.ApplicationStarted.Register(() => started.TrySetResult()))
            {
                await started.Task.WaitAsync(stoppingToken);
            }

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
