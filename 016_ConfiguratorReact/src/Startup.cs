/*
 * Registers services and builds the HTTP pipeline for an ASP.NET Core host that serves
 * controllers, two SignalR hubs and a React single-page app, optionally inside an Electron shell.
 * The constructor reads the desktop flag and the lifetime options once, and ConfigureServices uses
 * them to choose desktop-only services. Configure loads configuration, orders the middleware and
 * hooks host lifetime events: on stopping, a connected device is disconnected; once the host has
 * started under Electron, BootstrapElectron opens the main window. Window close and Electron quit
 * both check and set AppState.IsShuttingDown, so only the first of them stops the host, and
 * Program.Terminate serves as a fallback if stopping times out.
 */
using System.Text.Json.Serialization;
using Configurator.Base.Asynchronous;
using Configurator.Core;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Options;
using Configurator.Core.Services.RequiredDrivers;
using Configurator.Shared.Configuration;
using ConfiguratorReact.Authentication;
using ConfiguratorReact.ElectronNET;
using ConfiguratorReact.ElectronNET.Updater;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using ConfiguratorReact.Settings;
using ConfiguratorReact.SignalR;
using ElectronNET.API;
using ElectronNET.API.Entities;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization.Routing;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SpaServices.ReactDevelopmentServer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.FeatureManagement;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;

namespace ConfiguratorReact;

public class Startup
{
    private readonly IConfiguration _configuration;
    private readonly IHostEnvironment _env;
    private readonly bool _isDesktopApplication;
    private readonly AppLifetimeOptions _appLifetimeOptions;

    public Startup(IConfiguration configuration, IHostEnvironment env)
    {
        _configuration = configuration;
        _env = env;
        // Get<bool> gives false when the key is absent, so a missing setting means a web
        // application.
        _isDesktopApplication = _configuration.GetSection("FeatureManagement:DesktopApplication").Get<bool>();
        // Falls back to default options when the section is missing, so later reads of the stop
        // timeout never hit null.
        _appLifetimeOptions = _configuration.GetSection("AppLifetimeOptions").Get<AppLifetimeOptions>() ?? new();
    }

    // This method gets called by the runtime. Use this method to add services to the container.
    public void ConfigureServices(IServiceCollection services)
    {
        // Built by hand rather than resolved, so its flags can steer the registrations below; this
        // same instance is then registered as the singleton.
        var dynamicFeaturesChecker = new DynamicFeaturesChecker(_configuration);
        services.AddSingleton<IDynamicFeaturesChecker>(dynamicFeaturesChecker);
        // Comes from the dynamic flag, while _isDesktopApplication comes from the raw
        // configuration key; both are passed on side by side.
        var isWebApplication = !dynamicFeaturesChecker.HasFeatureFlag(Configurator.Shared.Configuration.DynamicFeature.DesktopApplication);

        var dralavoEnvironment = _configuration.GetSection("DralavoEnvironment").Get<Configurator.Shared.Configuration.DralavoEnvironment>();
        services.AddBasicConfiguration(_isDesktopApplication, isWebApplication, dralavoEnvironment);
        services.AddControllersWithViews();
        services.AddApiVersioning(cfg =>
        {
            cfg.DefaultApiVersion = new Asp.Versioning.ApiVersion(1, 0);
            // A request that names no API version is treated as version 1.0.
            cfg.AssumeDefaultVersionWhenUnspecified = true;
        });

        // In production, the React files will be served from this directory
        services.AddSpaStaticFiles(configuration => { configuration.RootPath = "ClientApp/build"; });

        // Add cache for layout and TranslationManager
        services.AddLayoutCache(_configuration, dynamicFeaturesChecker);

        // ConfigurationOptions
        services.ConfigureConfigurationOptions(_configuration);

        // SessionOptions
        services.ConfigureSessionOptions(_configuration);

        // DebugTerminalSettings
        services.ConfigureDebugTerminalSettings(_configuration);

        services.AddCoreServices(_configuration, _env);

        // Add services based on environment
        services.AddLocalServices(dynamicFeaturesChecker, _isDesktopApplication);

        // Signal r
        services.AddSignalR();

        services.AddSignalRPublisher();

        // Add feature management
        services.AddFeatureManagement();

        // AddHttpClients
        services.AddHttpClients(_configuration);

        // Properties whose value is null are left out of JSON responses.
        services.AddMvc().AddJsonOptions(opt => opt.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
        // Must follow the calls that register SupportedCultures, because it resolves that service
        // from the collection as it stands now.
        AddRequestLocalizationOptions(services);

        // The same events type serves web and desktop; it is registered as a scoped service below
        // because cookie authentication resolves EventsType from the request's services.
        Type cookieAuthenticationEventType = typeof(DesktopCookieAuthenticationEvents);
        if (_isDesktopApplication)
        {
            // Device scanning, the driver check and the desktop authentication service are
            // registered only for the desktop application.
            services.AddDeviceScanning();
            services.AddHostedService<RequiredDriversCheckService>();
            services.AddScoped<IAuthenticationService, DesktopAuthenticationService>();
        }

        services.AddAuthentication("Cookies")
            .AddCookie(options =>
            {
                options.EventsType = cookieAuthenticationEventType;
            });

        // By default this is AddScoped.
        services.AddScoped(cookieAuthenticationEventType);

        // In non-development environments this handler answers the exceptions caught by
        // UseExceptionHandler in Configure.
        services.AddExceptionHandler<CustomExceptionHandler>();
    }

    // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
    public void Configure(
        IApplicationBuilder app,
        IWebHostEnvironment env,
        IDynamicFeaturesChecker dynamicFeaturesChecker,
        IConfigurationLoader configurationLoader)
    {
        // Runs before any middleware is added, so the pipeline is built against loaded
        // configuration.
        configurationLoader.Load();

        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
            app.UseWebAssemblyDebugging();
        }
        else
        {
            app.UseHsts();
            // The handlers registered with AddExceptionHandler answer; the pipeline given here is
            // never reached.
            app.UseExceptionHandler(_ => { });
        }

        // This one MUST stay above any major HTTP pipeline operations, but below error handling (UseDeveloperExceptionPage, UseHsts).
        if (dynamicFeaturesChecker.HasFeatureFlag(Configurator.Shared.Configuration.DynamicFeature.EnableVerboseLogs))
        {
            // This might seems redundant but normally logging from the point CreateDefaultBuilder is called triggers RedirectStartupLogToMainLog,
            // causing all logs into main log. To prevent this redirect is removed and we must reinitialize NLog with the same config (which does the same).
            foreach (var target in LogManager.Configuration.AllTargets)
            {
                // Each target gets a catch-all rule from Trace upward, appended to the existing
                // rules, so verbose mode adds output without removing any.
                LoggingRule rule = new LoggingRule("*", NLog.LogLevel.Trace, target);
                LogManager.Configuration.LoggingRules.Add(rule);
            }
        }

        // Placed before authentication, so static files are served without any sign-in check.
        app.UseStaticFiles();

        // 2.1
        app.UseSpaStaticFiles();
        // 7.0
        app.UseBlazorFrameworkFiles();


        // Routing must come before authentication and authorization so they see the selected
        // endpoint, and before UseEndpoints, which runs it.
        app.UseRouting();

        app.UseAuthentication();
        app.UseAuthorization();
        // MinimumSameSitePolicy Strict raises any cookie written later in the pipeline with a
        // looser SameSite value to Strict.
        app.UseCookiePolicy(new CookiePolicyOptions { MinimumSameSitePolicy = SameSiteMode.Strict });

        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
            // Both hubs reject connections without an authenticated user.
            endpoints.MapHub<ApplicationHub>("/applicationHub").RequireAuthorization();
            endpoints.MapHub<TerminalHub>("/terminalHub").RequireAuthorization();
        });

        // Terminal fallback: any request not matched by an endpoint or a static file ends here and
        // gets the SPA.
        app.UseSpa(spa =>
        {
            // To learn more about options for serving an Angular SPA from ASP.NET Core,
            // see https://go.microsoft.com/fwlink/?linkid=864501
            spa.Options.SourcePath = "ClientApp";
            // A configured development server URL takes precedence: requests are proxied to that
            // server regardless of the environment.
            var reactDevelopmentServerUrl = dynamicFeaturesChecker.GetFeature<string>(Configurator.Shared.Configuration.DynamicFeature.ReactDevelopmentServerUrl);
            if (!string.IsNullOrWhiteSpace(reactDevelopmentServerUrl))
            {
                spa.UseProxyToSpaDevelopmentServer(reactDevelopmentServerUrl);
                // Returning here skips the local npm development server, so the two never run
                // together.
                return;
            }

            // With UseProductionClientAppBuild set, development also serves the built files from
            // ClientApp/build instead of running npm start.
            if (env.IsDevelopment()
                && !_configuration.GetSection("UseProductionClientAppBuild").Get<bool>())
            {
                spa.UseReactDevelopmentServer(npmScript: "start");
            }
        });

        app.UseSentryTracing();
        var applicationLifetime = app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>();
        // The stopping callback is registered for every host, desktop or web.
        RegisterShutdownProcedure(applicationLifetime, app.ApplicationServices);
        if (HybridSupport.IsElectronActive)
        {
            // The window is made once the host has started, so its page loads from a server that
            // already listens; the setup is awaited by blocking, as the callback is synchronous.
            applicationLifetime.ApplicationStarted.Register(() => BootstrapElectron(applicationLifetime).GetAwaiter().GetResult());
        }
    }

    /// <summary>
    /// Hooks Electron app events, creates a hidden window, loads the local site into it and
    /// attaches window handlers; it is called from the ApplicationStarted callback in Configure.
    /// </summary>
    public async Task BootstrapElectron(IHostApplicationLifetime applicationLifetime)
    {
        // Electron app events handlers
        // https://electronnet.github.io/electron.net/
        Electron.App.Ready += OnElectronApp_Ready;
        Electron.App.WebContentsCreated += OnElectronApp_WebContentsCreated;
        Electron.App.BeforeQuit += OnElectronApp_BeforeQuit;
        Electron.App.WindowAllClosed += OnElectronApp_WindowAllClosed;
        // A lambda is used because the WillQuit handler needs applicationLifetime in order to stop
        // the host.
        Electron.App.WillQuit += arg => OnElectronApp_WillQuit(applicationLifetime, arg);

        // Created hidden; OnReadyToShow shows and maximizes it once the page is ready.
        var options = new BrowserWindowOptions
        {
            Show = false,
            Width = 1080,
            Height = 700,
        };

        var version = await Electron.App.GetVersionAsync();
        var mainWindow = await Electron.WindowManager.CreateWindowAsync(options);
        var userAgent = await mainWindow.WebContents.Session.GetUserAgent();
        // The page sees the user agent with the Electron and Telematics tokens removed.
        var loadUrlOptions = new LoadURLOptions { UserAgent = StripDownUserAgent(userAgent) };
        mainWindow.LoadURL($"http://localhost:{BridgeSettings.WebPort}?v={version}", loadUrlOptions);

        // Using RemoveMenu() to hide main Electron menu (like ~File, Edit..~) without removing DevTools shortcuts.
        mainWindow.OnReadyToShow += () =>
        {
            NLog.LogManager.GetCurrentClassLogger().Debug("Electron: Main window is ready to show.");
            // Built from _configuration on the spot instead of being resolved from the container.
            var dynamicFeaturesChecker = new ConfiguratorReact.Settings.DynamicFeaturesChecker(_configuration);
            if (!dynamicFeaturesChecker.HasFeatureFlag(Configurator.Shared.Configuration.DynamicFeature.DisplayMenuBar))
            {
                mainWindow.RemoveMenu();
            }
            mainWindow.Show();
            mainWindow.Maximize();
        };

        mainWindow.OnClose += () =>
        {
            NLog.LogManager.GetCurrentClassLogger().Debug("Electron: Main window is going to be closed.");
        };

        mainWindow.OnClosed += () =>
        {
            var logger = LogManager.GetCurrentClassLogger();
            logger.Info("Electron: Main window is closed.");
            if (DralavoUpdaterService.IsRestartingToInstallUpdate)
            {
                // Let processes close normally, no need to speed up shutdown.
                logger.Info($"Application is restarting to install update, will not interrupt normal shutdown process.");
                return;
            }

            // The flag is set before stopping, so OnElectronApp_WillQuit does not call
            // StopApplication a second time.
            if (!AppState.IsShuttingDown)
            {
                AppState.IsShuttingDown = true;
                // The runner takes milliseconds, e.g. a 10-second setting gives 10000.
                var runner = new TaskRunnerWithTimeout(_appLifetimeOptions.TimeoutToStopApplicationHostInSeconds * 1000);
                logger.Info($"Stopping application with {_appLifetimeOptions.TimeoutToStopApplicationHostInSeconds}s allowed timeout.");
                // Blocks the closed handler until the runner returns its result; a false result
                // leads to the forced termination below.
                var successfulShutdown = runner.RunAsync(_ => {
                    applicationLifetime.StopApplication();
                    return Task.FromResult(true);
                }, CancellationToken.None, false).GetAwaiter().GetResult();

                if (successfulShutdown)
                {
                    logger.Info("Application was stopped.");
                }
                else
                {
                    // This is a fallback when stopping host in a graceful way fails. This should not happen in a normal situations!
                    // Failing to stop host (in some cases) causes 'Configurator' proccess to hang around.
                    logger.Warn("Application did not stop gracefully, will force to exit.");
                    // Cancels the wait in Program.Main so the process can exit, unless an update
                    // restart is in progress.
                    Program.Terminate();
                }
            }
        };
    }

    private static void AddRequestLocalizationOptions(IServiceCollection services)
    {
        // BuildServiceProvider makes a separate, temporary container here, used only to read
        // SupportedCultures; its instances are not the application's.
        var supportedCultures = services.BuildServiceProvider().GetRequiredService<Configurator.Shared.Configuration.SupportedCultures>();
        var localizationOptions = new RequestLocalizationOptions
        {
            DefaultRequestCulture = new(supportedCultures.DefaultCulture, supportedCultures.DefaultCulture),
            SupportedCultures = supportedCultures.Cultures.ToList(),
            SupportedUICultures = supportedCultures.Cultures.ToList(),
            FallBackToParentCultures = true,
            FallBackToParentUICultures = true,
        };

        // The culture comes from the "lang" route value; with parent fallback, e.g. "de-AT"
        // resolves to "de" when only "de" is supported, and otherwise the default culture applies.
        localizationOptions.RequestCultureProviders = new[]
        {
            new RouteDataRequestCultureProvider
            {
                // Points back at the options being built, so the provider checks against the same
                // supported cultures.
                Options = localizationOptions,
                RouteDataStringKey = "lang",
                UIRouteDataStringKey = "lang",
            }
        };

        services.AddSingleton(localizationOptions);
    }

    /// <summary>
    /// Removes Electron and Telematics IDs from User Agent of electron browser.
    /// </summary>.
    private static string StripDownUserAgent(string userAgent)
    {
        // Splits on single spaces and drops every token containing either word in any letter case,
        // e.g. "A Chrome/1 Electron/2" becomes "A Chrome/1".
        var parts = userAgent.Split(' ').ToList();
        parts.RemoveAll(i => i.Contains("Electron", StringComparison.OrdinalIgnoreCase));
        parts.RemoveAll(i => i.Contains("Telematics", StringComparison.OrdinalIgnoreCase));
        return string.Join(" ", parts);
    }

    private static void RegisterShutdownProcedure(IHostApplicationLifetime applicationLifetime, IServiceProvider services)
    {
        applicationLifetime.ApplicationStopping.Register(() =>
        {
            // Resolved inside the callback, when stopping begins, from the root provider passed
            // in.
            var device = services.GetRequiredService<Configurator.Shared.Device.CurrentDevice>();
            if (device.Initialized && device.Connected)
            {
                var communication = services.GetRequiredService<ICommunication>();
                // Blocks the stopping callback until the disconnect completes, so host shutdown
                // waits for the device to be released.
                communication.OnDisconnectAsyncCommand(CancellationToken.None).GetAwaiter().GetResult();
            }
        });
    }

    #region Electron

    private static void OnElectronApp_Ready()
    {
        LogManager.GetCurrentClassLogger().Debug("Electron: app is ready.");
    }

    private static void OnElectronApp_WebContentsCreated()
    {
        LogManager.GetCurrentClassLogger().Debug("Electron: new WebContents created.");
    }

    private static Task OnElectronApp_BeforeQuit(QuitEventArgs arg)
    {
        LogManager.GetCurrentClassLogger().Debug("Electron: Started closing all windows.");
        // Returns at once and leaves the quit itself unaffected.
        return Task.CompletedTask;
    }

    private static void OnElectronApp_WindowAllClosed()
    {
        LogManager.GetCurrentClassLogger().Debug("Electron: All windows closed.");
    }

    private static Task OnElectronApp_WillQuit(IHostApplicationLifetime applicationLifetime, QuitEventArgs quitEventArgs)
    {
        LogManager.GetCurrentClassLogger().Debug("Electron: All windows closed, application will quit.");
        // When the window-close path has not started shutdown, Electron's own quit is cancelled
        // and the host is stopped instead; Program.Main then quits Electron once host.Run returns.
        if (!AppState.IsShuttingDown)
        {
            AppState.IsShuttingDown = true;
            // Keeps Electron from quitting while the host is still shutting down.
            quitEventArgs.PreventDefault();
            applicationLifetime.StopApplication();
        }
        return Task.CompletedTask;
    }

    #endregion
}
