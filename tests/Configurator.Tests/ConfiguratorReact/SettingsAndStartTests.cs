using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Configurator.Core.Options;
using Configurator.Core.Services.CloudConfigurations;
using Configurator.Shared.Constants;
using Configurator.Tests.ConfiguratorCore.Services;
using ConfiguratorReact.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace Configurator.Tests.ConfiguratorReact;

/// <summary>
/// The user's settings, the problem answers of failed calls and the cloud configuration update at
/// the program's start.
/// </summary>
public sealed class SettingsAndStartTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(_directory, true);

    [Fact]
    public async Task The_hide_options_the_client_posts_come_back_with_the_settings_after_a_restart()
    {
        // The first host is disposed before the restart, so the second reads the settings only
        // from the directory.
        using (var host = CoreServices.Build(_directory))
        using (var client = host.CreateClient())
        {
            await client.GetAsync("/api/authenticate?token=x");
            var posted = await client.PostAsync("/api/en/settings/HideOptions", JsonContent.Create(new { statusPanel = true, hiddenColumns = new[] { "min", "max" } }));
            Assert.Equal(HttpStatusCode.OK, posted.StatusCode);
        }

        using var restarted = CoreServices.Build(_directory);
        using var later = restarted.CreateClient();
        await later.GetAsync("/api/authenticate?token=x");
        Assert.Contains("\"hideOptions\":{\"statusPanel\":true,\"hiddenColumns\":[\"min\",\"max\"]}", await later.GetStringAsync("/api/en/settings"));
    }

    [Fact]
    public async Task A_failed_call_answers_its_actions_title_and_names_the_file_it_could_not_save()
    {
        using var host = CoreServices.Build(_directory);
        using var client = host.CreateClient();
        await client.GetAsync("/api/authenticate?token=x");
        // A plain file named "file" stands where the export needs a directory, so saving fails.
        File.WriteAllText(Path.Combine(_directory, "file"), "");
        var path = Path.Combine(_directory, "file", "lls.csv");

        var problem = await (await client.PostAsync($"/api/en/device/lls/exportlls?filePath={Uri.EscapeDataString(path)}", null)).Content.ReadFromJsonAsync<JsonElement>();

        Assert.Equal("Failed to export the LLS calibration", problem.GetProperty("title").GetString());
        Assert.Equal($"Failed to save the file {path}.", problem.GetProperty("detail").GetString());
    }

    [Fact]
    public async Task The_cloud_configurations_are_first_asked_for_once_the_program_has_started()
    {
        var asked = new TaskCompletionSource();
        // The base address is never contacted: the primary handler answers every request itself
        // with 404.
        var httpClients = new ServiceCollection()
            .AddHttpClient(ServiceClientNames.CloudConfig, client => client.BaseAddress = new Uri("http://127.0.0.1:9/"))
            .ConfigurePrimaryHttpMessageHandler(() => new NotFoundHandler(asked)).Services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        var features = new DynamicFeaturesChecker(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["ApplicationDirectory"] = _directory }).Build());
        var service = new CloudConfigurationService(httpClients, features, Options.Create(new CloudConfigurationOptions { PathToCloudConfigurations = _directory }));
        var lifetime = new ApplicationLifetime(NullLogger<ApplicationLifetime>.Instance);
        using var updater = new CloudConfigurationUpdater(service, lifetime);

        await updater.StartAsync(default);
        // The wait shows no request goes out before the program reports it has started.
        await Task.Delay(100);
        Assert.False(asked.Task.IsCompleted);

        // NotifyStarted fires ApplicationStarted, after which the first request must come within
        // 10 seconds.
        lifetime.NotifyStarted();
        await asked.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await updater.StopAsync(default);
    }

    private sealed class NotFoundHandler(TaskCompletionSource asked) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // TrySetResult, because later requests must not throw on a result that is already set.
            asked.TrySetResult();
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.NotFound));
        }
    }
}
