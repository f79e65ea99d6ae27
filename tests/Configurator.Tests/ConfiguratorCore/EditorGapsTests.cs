using System.IO.Compression;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Configurator.Tests.ConfiguratorCore.Services;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

/// <summary>
/// Editor jobs on the configuration that 017 embeds, asked of the program as the client asks them.
/// </summary>
public sealed class EditorGapsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder and host.
    /// </summary>
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
    private readonly CoreServices _host;
    private readonly HttpClient _client;

    public EditorGapsTests()
    {
        _host = CoreServices.Build(_directory);
        _client = _host.CreateClient();
        // Constructors cannot await, so authentication blocks here; every later call of the test
        // depends on it.
        _client.GetAsync("/api/authenticate?token=x").Wait();
    }

    public void Dispose()
    {
        _client.Dispose();
        _host.Dispose();
        Directory.Delete(_directory, true);
    }

    /// <summary>
    /// Creates an offline FMB001 configuration and returns the id that all editor routes take.
    /// </summary>
    private async Task<int> OpenAsync()
    {
        var created = await _client.PostAsync("/api/en/editor/offline", JsonContent.Create(new { hardwareVersion = "FMB001" }));
        return (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetInt32();
    }

    [Fact]
    public async Task The_device_guide_steps_are_named_from_the_embedded_localizations()
    {
        var guide = await _client.GetStringAsync($"/api/en/deviceguide?configurationId={await OpenAsync()}");

        Assert.Contains("\"name\":\"Configure APN\"", guide);
        // Any step name that lacks a localization would show this placeholder text instead.
        Assert.DoesNotContain("Missing localization", guide);
    }

    [Fact]
    public async Task A_zone_given_a_priority_becomes_a_row_of_the_geofence_table()
    {
        var id = await OpenAsync();

        Assert.True((await _client.PostAsync($"/api/en/editor/{id}/parameters/update?parameterId=20020&value=2", null)).IsSuccessStatusCode);

        var table = await _client.GetFromJsonAsync<JsonElement>($"/api/en/editor/geofencetable?id={id}");
        // One zone has a priority out of a table of two, so only one row appears, and its id is 1.
        Assert.Equal(2, table.GetProperty("maxRowsCount").GetInt32());
        Assert.Equal(1, Assert.Single(table.GetProperty("rows").EnumerateArray()).GetProperty("id").GetInt32());
    }

    [Fact]
    public async Task Values_loaded_from_a_file_skip_an_unknown_parameter_and_apply_the_others()
    {
        var id = await OpenAsync();
        var file = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable, and disposing the GZipStream writes the gzip
        // trailer before ToArray reads the bytes.
        using (var gzip = new GZipStream(file, CompressionMode.Compress, true))
        {
            // Entries are "id:value;" pairs; parameter 100 exists in the layout, and 999 is used
            // as the unknown one.
            gzip.Write(Encoding.ASCII.GetBytes("ConfigurationVersion:1.0;HwVersion:FMB001;SpecId:1;100:120;999:5;"));
        }

        using var form = new MultipartFormDataContent { { new ByteArrayContent(file.ToArray()), "file", "settings.cfg" } };
        var loaded = await _client.PostAsync($"/api/en/editor/{id}/parameters/loadfrompath", form);

        // The unknown id is named in the response, yet the load as a whole succeeds.
        Assert.Contains("999", await loaded.Content.ReadAsStringAsync());
        Assert.True(loaded.IsSuccessStatusCode);
        // The known value, 120, shows up among the changed parameters.
        Assert.Contains("\"newParameterValue\":\"120\"", await _client.GetStringAsync($"/api/en/editor/{id}/parameters/resolveChanged"));
    }

    [Fact]
    public async Task Search_finds_captions_in_the_UI_language_and_telemetry_by_the_AVL_id_table()
    {
        var id = await OpenAsync();
        // The Spanish translations are requested for this configuration before searching it in
        // Spanish.
        await _client.GetAsync($"/api/es/startup/translations?configurationId={id}");

        Assert.Contains("\"name\":\"Tiempo de reposo\"", await _client.GetStringAsync($"/api/es/search?configurationId={id}&searchTerm=Tiempo"));
        Assert.Contains("\"avlId\":239", await _client.GetStringAsync($"/api/en/search/avlsearch?configurationId={id}&avlSearchTerm=Ign"));
    }

    [Fact]
    public async Task A_sensor_table_saved_as_a_preset_with_no_presets_path_set_gives_each_row_its_values_back()
    {
        // A unique name per run, because the preset is written into the real Documents folder and
        // must not clash with a user's file or another run's.
        var name = $"Preset-{Guid.NewGuid():N}";
        // The folder the preset is expected in when no presets path is set in the settings.
        var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Configurator", "Presets", name + ".xml");
        // The first configuration opened fills the layout cache; the later ones get copies of it.
        await OpenAsync();
        // The finally removes the file from the user's Documents even when an assertion fails.
        try
        {
            var saved = await _client.PostAsync($"/api/en/editor/{await OpenAsync()}/bluetooth/saveBluetoothPreset?presetName={name}&tableName=CustomTable1",
                JsonContent.Create(new[] { new { id = 5000, value = "Left" }, new { id = 5010, value = "Right" } }));
            Assert.True(saved.IsSuccessStatusCode);
            Assert.True(File.Exists(file));

            // A configuration opened after the save must list the preset and read it back.
            var id = await OpenAsync();
            Assert.Contains(name, await _client.GetStringAsync($"/api/en/editor/{id}/bluetooth/getbluetoothpresetlist"));
            var rows = (await _client.GetFromJsonAsync<JsonElement>($"/api/en/editor/{id}/bluetooth/getbluetoothtable?presetName={name}&tableName=CustomTable1")).GetProperty("rows");
            // Rows come back in the order they were saved.
            Assert.Equal(["Left", "Right"], rows.EnumerateArray().Select(row => row.GetProperty("components")[0].GetProperty("parameterValue").GetString()));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task A_folder_preset_is_named_from_its_file_and_a_folder_lacking_a_document_falls_back_to_the_embedded_configuration()
    {
        var folder = Directory.CreateDirectory(Path.Combine(_directory, "FMB")).FullName;
        var assembly = typeof(ResourcesLibrary.Localizations).Assembly;
        const string prefix = "ResourcesLibrary.Configurations.FMB.";
        // Copies the embedded FMB XML files into a plain folder, swapping "Factory" for "Folder"
        // in each file name.
        foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith(prefix) && n.EndsWith(".xml")))
        {
            using var stream = File.Create(Path.Combine(folder, name[prefix.Length..].Replace("Factory", "Folder")));
            assembly.GetManifestResourceStream(name)!.CopyTo(stream);
        }

        Assert.True((await _client.PostAsync("/api/en/startup/useExternalConfiguration", JsonContent.Create(folder))).IsSuccessStatusCode);
        var table = await _client.GetStringAsync($"/api/en/editor/{await OpenAsync()}/bluetooth/getbluetoothtable?presetName=Folder&tableName=CustomTable1");
        // The preset is chosen by the renamed file name "Folder", while its contents still hold
        // the original value "FactoryA".
        Assert.Contains("\"parameterValue\":\"FactoryA\"", table);

        // Without this document the folder is incomplete; switching to it must still succeed and
        // fall back to the embedded FMB001 configuration.
        File.Delete(Path.Combine(folder, "BaseExtension.xml"));
        Assert.True((await _client.PostAsync("/api/en/startup/useExternalConfiguration", JsonContent.Create(folder))).IsSuccessStatusCode);
        Assert.Contains("\"version\":\"FMB001\"", await _client.GetStringAsync("/api/en/startup/devices"));
    }
}
