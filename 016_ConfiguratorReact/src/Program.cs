using System.Threading;
using Configurator.Base;
using ConfiguratorReact;
using ConfiguratorReact.Sentry;
using ConfiguratorReact.ElectronNET.Updater;
using ElectronNET.API;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Web;

namespace ConfiguratorReact;

public static class Program
{
    /// <summary>
    /// Cancelled only by Terminate, which makes Main stop waiting for the host task and proceed to
    /// exit even if host.Run never returns.
    /// </summary>
    private static readonly CancellationTokenSource MainHostCancellationTokenSource = new();

    internal static CancellationToken MainHostCancellationToken
        => MainHostCancellationTokenSource.Token;

    public static void Main(string[] args)
    {
        var hostBuilder = CreateHostBuilder(args);
        var host = hostBuilder.Build();
        var logger = LogManager.GetCurrentClassLogger();
        logger.Info("Host is built, calling host.Run()...");

        // Task for host.Run call (which is blocking), so we can safely wait for
        // others tasks without stucking on host.Run.
        var runningHostTask = Task.Run(() =>
        {
            try
            {
                host.Run();
            }
            catch (Exception exception)
            {
                logger.Error(exception, "Error during host.Run().");
            }
        });

        try
        {
            // This waits until all specified tasks finishes or MainHostCancellationToken is cancelled.
            // It does not cancel any tasks which are waited here.
            Task.WaitAny(new[] { runningHostTask }, MainHostCancellationTokenSource.Token);
            logger.Info("host.Run() finished successfully.");
        }
        catch (OperationCanceledException)
        {
            logger.Warn("host.Run() was terminated abnormally.");
        }

        // On desktop the Electron process is told to quit after the host ends or is abandoned, so
        // no window outlives the server.
        if (HybridSupport.IsElectronActive)
        {
            logger.Info("Quitting Electron.");
            Electron.App.Quit();
        }

        logger.Info($"Exiting the program.");
    }

    /// <summary>
    /// This method should be called as a last resort. It will force termination of the program.
    /// Method is executed asynchronously to prevent deadlock.
    /// </summary>
    public static void Terminate()
    {
        var logger = LogManager.GetCurrentClassLogger();
        // During an update restart the normal shutdown must finish, so forced termination is
        // skipped entirely.
        if (DralavoUpdaterService.IsRestartingToInstallUpdate)
        {
            // Allow Shutdown process for graceful update process.
            logger.Info($"Don't force program termination because program is restarting to install update.");
            return;
        }

        // Cancelling on a separate task keeps this call from running cancellation callbacks on the
        // caller's thread, which may be inside a shutdown handler.
        Task.Run(() =>
        {
            logger.Info("Forced termination.");
            MainHostCancellationTokenSource.Cancel();
        });
    }

    public static IHostBuilder CreateHostBuilder(string[] args)
        => Host
            .CreateDefaultBuilder(args)
            .ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder
                    .ConfigureLogging((hostingContext, logging) =>
                    {
                        // Setup NLog and hook logging with Microsoft.Extensions.Logging.
                        LogManager.Setup().LoadConfigurationFromAppSettings();
                    })
                    .UseNLog();
                webBuilder.UseSentry(
                    (builderContext, sentryBuilder) =>
                    {
                        sentryBuilder.AddTransactionProcessor(new ObfuscatingTransactionProcessor());

                        // Runs for every event before it is sent: the machine name is blanked in
                        // three places, and channel and environment tags are added.
                        sentryBuilder.SetBeforeSend(
                            (sentryEvent) =>
                            {
                                // This is done to suppress Sentry's auto-generated SERVER_NAME.
                                sentryEvent.ServerName = string.Empty;
                                sentryEvent.Request.Env["SERVER_NAME"] = string.Empty;
                                // This is done to suppress auto-generated 'server_name' tag.
                                sentryEvent.SetTag("SERVER_NAME", null);
                                sentryEvent.SetTag("Channel", builderContext.Configuration.GetValue<string>("Channel"));

                                // The environment tag combines the host environment name with the
                                // DesktopApplication flag, e.g. "Desktop:Production".
                                sentryEvent.Environment = GenerateEnvironmentTag(
                                    builderContext.HostingEnvironment.EnvironmentName,
                                    builderContext.Configuration.GetSection("FeatureManagement").GetValue<bool>("DesktopApplication"));
                                return sentryEvent;
                            });
                    });
                webBuilder.UseStartup<Startup>();
                // Enable Electron
                webBuilder.UseElectron(args);
            });

    /// <summary>
    /// Web builds give "Web:&lt;name&gt;". Desktop builds give "Desktop:&lt;name&gt;" only when
    /// Electron is active, otherwise "Debug:&lt;name&gt;", for example a desktop configuration
    /// started without Electron.
    /// </summary>
    private static string GenerateEnvironmentTag(string environmentName, bool isDesktop)
    {
        if (!isDesktop)
        {
            return $"Web:{environmentName}";
        }

        return HybridSupport.IsElectronActive ? $"Desktop:{environmentName}" : $"Debug:{environmentName}";
    }
}
