using System.Text;
using Configurator.Base.Device;
using Configurator.Core.Services;
using Configurator.Data;
using Configurator.LayoutModels;
using Configurator.LayoutModels.List;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Settings;
using Localization;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Services;

/// <summary>
/// The jobs the controllers ask of the core services, in one session's scope.
/// </summary>
public sealed class ServiceJobsTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
    private readonly CoreServices _provider;
    private readonly IServiceScope _scope;

    public ServiceJobsTests()
    {
        _provider = CoreServices.Build(_directory);
        // One session's scope, the kind a controller request runs in.
        _scope = _provider.Session(Guid.NewGuid());
    }

    public void Dispose()
    {
        _scope.Dispose();
        _provider.Dispose();
        Directory.Delete(_directory, true);
    }

    private T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// A layout of one sleep mode component (parameter 102) and a list of three numbers, with its
    /// family's translations (FMC: a family with no embedded configuration).
    /// </summary>
    private async Task<int> InsertConfigurationAsync()
    {
        // The translations file has to exist before the translator for FMC is registered from this
        // folder.
        File.WriteAllText(Path.Combine(_directory, "Localizations.resx"),
            "<root><data name=\"Sleep mode (Tooltip)\"><value>Saves power. Wakes on movement</value></data></root>");
        Get<IConfigurationTranslatorFactorySetup>().AddTranslatorFromPath(DeviceFamily.FMC, _directory);
        var sleepMode = new Component { Name = "Sleep mode", LocalizationKey = "Sleep mode", ParameterId = 102 };
        var numbers = new Component { ListConfig = new ListConfiguration { Name = "Numbers", NumberOfItems = 3 } };
        var block = new Block { Segments = { new Segment { Component = sleepMode }, new Segment { Component = numbers } } };
        return await Get<IDataService>().InsertDeviceConfigurationAsync(new DeviceConfiguration
        {
            Layout = new Layout { DeviceFamily = DeviceFamily.FMC, MenuItems = { new MenuItem { Name = "System", Frames = { new Frame { Blocks = { block } } } } } },
            Properties = new() { [102] = new ParameterContext { ParameterProperties = new ParameterMetadata { Min = 0, Max = 4 } } },
        });
    }

    [Fact]
    public async Task A_search_finds_a_component_by_its_caption_and_refuses_a_term_under_three_characters()
    {
        var id = await InsertConfigurationAsync();
        var search = Get<SearchService>();

        // "sleep" matches the caption "Sleep mode" despite the different case.
        var found = Assert.Single((await search.Search(id, "sleep")).Value);
        Assert.Equal((102, "System"), (found.ParameterId, found.SearchPath.MenuItem.Name));
        // The search description keeps only the tooltip's first sentence.
        Assert.Equal("Saves power.", found.Description);
        Assert.True((await search.Search(id, "sl")).IsFailure);
    }

    [Fact]
    public async Task A_parameters_help_is_its_tooltip_and_a_parameter_with_none_has_no_help()
    {
        var id = await InsertConfigurationAsync();
        var help = Get<HelpService>();

        // Help is the whole tooltip, ending with a newline.
        Assert.Equal("Saves power. Wakes on movement\n", (await help.GetParameterHelpAsync(id, 102)).Value);
        // Parameter 103 is in no layout, so asking for its help fails.
        Assert.True((await help.GetParameterHelpAsync(id, 103)).IsFailure);
    }

    [Fact]
    public async Task A_users_settings_are_saved_and_read_back_in_a_later_request_of_the_session()
    {
        // The same session id is used for two scopes, the first one disposed before the second
        // opens.
        var session = Guid.NewGuid();
        using (var request = _provider.Session(session))
        {
            Assert.True((await request.ServiceProvider.GetRequiredService<SettingsService>().SetUserSettingsAsync(new UserSettings { PresetsPath = "/presets" })).IsSuccess);
        }

        using var later = _provider.Session(session);
        Assert.Equal("/presets", (await later.ServiceProvider.GetRequiredService<SettingsService>().GetUserSettingsAsync("", 0, false)).PresetsPath);
    }

    [Fact]
    public async Task A_csv_list_is_imported_in_file_order_and_one_longer_than_the_list_is_refused()
    {
        var id = await InsertConfigurationAsync();
        var csv = Get<CsvOperationService>();
        Stream Csv(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

        // ";" separates values, CRLF and LF both end a line, and quotes are stripped, giving
        // exactly the list's 3 items.
        Assert.Equal(new[] { "7", "8", "9" }, (await csv.LoadCsvForListConfigAsync(id, "Numbers", Csv("7;8\r\n\"9\"\n"), default)).Value);
        // Four values are more than the list's 3 items, so the import is refused.
        Assert.True((await csv.LoadCsvForListConfigAsync(id, "Numbers", Csv("1,2,3,4"), default)).IsFailure);
    }
}
