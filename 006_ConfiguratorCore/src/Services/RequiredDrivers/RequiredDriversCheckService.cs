using System.IO;
using System.Runtime.InteropServices;
using Configurator.Shared.Constants;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models.AutoUpdate;
using Configurator.StaticResources;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using NLog;

namespace Configurator.Core.Services.RequiredDrivers;

/// <summary>
/// Devices connect as USB serial ports, which need the system's USB CDC serial driver. When the
/// program starts without it, the user is told where the drivers can be had.
/// </summary>
public class RequiredDriversCheckService : BackgroundService, IRequiredDriversCheckService
{
    private const string NotificationType = "RequiredDrivers";
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IAsynchronousMessagePublisher _messagePublisher;
    private readonly string _driversUrl;

    public RequiredDriversCheckService(IAsynchronousMessagePublisher messagePublisher, IConfiguration configuration)
    {
        _messagePublisher = messagePublisher;
        _driversUrl = configuration[AppSettings.DriversUrl];
    }

    public async Task CheckRequiredDriversInstalledAsync(CancellationToken ct)
    {
        if (IsSerialDriverInstalled())
        {
            return;
        }

        Logger.Warn("USB serial driver is not installed");
        await _messagePublisher.SendRichTextClientNotificationAsync(NotificationType,
            new RichTextNotification { Title = Resources.RequiredDriversMissing, Content = _driversUrl }, ct);
    }

    protected override Task ExecuteAsync(CancellationToken stoppingToken) => CheckRequiredDriversInstalledAsync(stoppingToken);

    private static bool IsSerialDriverInstalled()
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return File.Exists(Path.Combine(Environment.SystemDirectory, "drivers", "usbser.sys"));
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            return Directory.Exists("/sys/module/cdc_acm") || Directory.Exists("/sys/bus/usb/drivers/cdc_acm");
        }

        return true;
    }
}
