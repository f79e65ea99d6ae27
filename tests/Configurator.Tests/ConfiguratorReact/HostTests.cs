using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Configurator.Tests.ConfiguratorCore.Services;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace Configurator.Tests.ConfiguratorReact;

/// <summary>
/// The program's own Startup, answering as the client asks it.
/// </summary>
public sealed class HostTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
    private readonly CoreServices _host;

    /// <summary>
    /// Each test gets its own directory and host, and Dispose removes both.
    /// </summary>
    public HostTests() => _host = CoreServices.Build(_directory);

    public void Dispose()
    {
        _host.Dispose();
        Directory.Delete(_directory, true);
    }

    [Fact]
    public async Task A_desktop_session_signed_in_by_token_lists_languages_user_info_and_devices()
    {
        using var client = _host.CreateClient();
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/authenticate?token=x")).StatusCode);

        var languages = await client.GetStringAsync("/api/languages");
        Assert.Contains("\"shortName\":\"en\"", languages);
        Assert.Contains("\"shortName\":\"ru\"", languages);
        Assert.Contains("\"desktopVersion\":true", await client.GetStringAsync("/api/en/startup/userinfo"));
        Assert.Contains("\"hardwareVersionTypes\"", await client.GetStringAsync("/api/en/startup/devices"));
    }

    [Theory]
    [InlineData("true")]
    [InlineData("false")]
    public async Task An_offline_configuration_is_edited_stored_to_a_file_and_opened_from_it_again_with_the_layout_cache_on_or_off(string enableCache)
    {
        // A second host over the same directory with the layout cache set by the theory.
        using var host = CoreServices.Build(_directory, new() { ["CacheOptions:EnableCache"] = enableCache });
        using var client = host.CreateClient();
        await client.GetAsync("/api/authenticate?token=x");
        var created = await client.PostAsync("/api/en/editor/offline", JsonContent.Create(new { hardwareVersion = "FMB001" }));
        // The new configuration's id is read from the reply and used in every later call.
        var id = (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetInt32();

        Assert.Contains("\"label\":\"Sleep timeout\"", await client.GetStringAsync($"/api/en/editor/menuitem/0?configurationId={id}"));
        Assert.True((await client.PostAsync($"/api/en/editor/{id}/parameters/update?parameterId=100&value=60", null)).IsSuccessStatusCode);
        var file = Path.Combine(_directory, "settings.cfg");
        // The stored file goes back as the form field "file", and the value 60 must survive the
        // round trip.
        var stored = await client.PostAsync($"/api/en/editor/{id}/storetofile",
            JsonContent.Create(new { parameters = new[] { new { id = 100, value = "60" } }, filePath = file }));
        Assert.True(stored.IsSuccessStatusCode);

        using var form = new MultipartFormDataContent { { new ByteArrayContent(File.ReadAllBytes(file)), "file", "settings.cfg" } };
        var opened = await (await client.PostAsync("/api/en/editor/fromfile?returnWithParameters=true", form)).Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("60", opened.GetProperty("parameters").GetProperty("100").GetProperty("parameterProperties").GetProperty("parameterValue").GetString());
    }

    [Fact]
    public async Task An_unhandled_exception_is_answered_as_problem_details_titled_by_its_action_outside_development()
    {
        // Outside Development an unhandled exception is answered as problem details.
        using var host = _host.WithWebHostBuilder(builder => builder.UseEnvironment("Production"));
        using var client = host.CreateClient();
        await client.GetAsync("/api/authenticate?token=x");

        // This call fails in this fresh session, and the title names its action.
        var response = await client.GetAsync("/api/en/editor/geofencetable?id=5");

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Equal("application/problem+json", response.Content.Headers.ContentType?.MediaType);
        var problem = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(500, problem.GetProperty("status").GetInt32());
        Assert.Equal("Failed to get the geozone table", problem.GetProperty("title").GetString());
    }

    [Fact]
    public async Task An_authorized_endpoint_without_the_session_cookie_answers_401_with_the_reason()
    {
        // No authenticate call is made first, so the request carries no session cookie.
        using var client = _host.CreateClient();
        var response = await client.GetAsync("/api/en/startup/userinfo");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Equal("Unauthorized session cookie not found.", await response.Content.ReadAsStringAsync());
    }
}
