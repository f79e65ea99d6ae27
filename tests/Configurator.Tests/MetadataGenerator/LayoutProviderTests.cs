using Configurator.Base.Device;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.Options;
using MetadataGenerator;
using MetadataGenerator.Base;
using MetadataGenerator.Helpers;
using Microsoft.Extensions.Options;
using Xunit;

namespace Configurator.Tests.MetadataGenerator;

public class LayoutProviderTests
{
    /// <summary>
    /// Every document the collector loads for a family, each written under the name it is loaded
    /// by. Only FMB:1 has the BLE attribute, which component 103 and the Deep item require.
    /// </summary>
    private static readonly Dictionary<string, string> Documents = new()
    {
        ["Hardware.xml"] = """
            <HardwareVersionTypes Family="FMB">
              <HardwareVersionType Version="FMB:1" FmType="FMB001" Attributes="BLE" />
              <HardwareVersionType Version="FMB:2" FmType="FMB002" />
            </HardwareVersionTypes>
            """,
        ["BaseExtension.xml"] = """<BaseExtensions><Software Version="1.0" Title="FW 03.27.07" /></BaseExtensions>""",
        ["Base.xml"] = """
            <Configuration>
              <NumberInput ParameterId="100" Label="Sleep timeout" Min="0" Max="3000" />
              <TextBox ParameterId="101" Label="APN" />
              <Collection ParameterId="102" Label="Sleep mode" Collection="SleepModes" />
              <DropDownList ParameterId="103" Label="Scan" HWAttribute="BLE" />
            </Configuration>
            """,
        ["Collections.xml"] = """
            <CollectionConfigurations>
              <CollectionConfiguration Name="SleepModes"><CollectionItem Text="Off" Value="0" /><CollectionItem Text="Deep" Value="1" HWAttribute="BLE" /></CollectionConfiguration>
            </CollectionConfigurations>
            """,
        ["Lists.xml"] = "<ListConfigurations />",
        ["Validations.xml"] = """<Validations><Validation Name="Apn" Regex="^[a-z.]*$" /></Validations>""",
        ["Dialogs.xml"] = """<Dialogs><Dialog Name="Pairing"><DialogNode Name="Start" BindToParameter="100" /></Dialog></Dialogs>""",
        ["Layout.xml"] = """
            <LayoutMetadata>
              <MenuItem Name="System"><Frame Name="Sleep"><Block Name="Settings">
                <Segment ParameterId="100" /><Segment ParameterId="101" Validate="Apn" /><Segment ParameterId="102" /><Segment ParameterId="103" /><Segment ParameterId="104" />
                <Segment><BluetoothView Dialog="Pairing" /></Segment>
              </Block></Frame></MenuItem>
            </LayoutMetadata>
            """,
    };

    /// <summary>
    /// A fresh temporary folder per test, so that edits to it stay local.
    /// </summary>
    private static string WriteDocuments()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var (name, text) in Documents)
        {
            File.WriteAllText(Path.Combine(folder, name), text);
        }

        return folder;
    }

    /// <summary>
    /// The filter, parser and collector are shared by the provider. The optional info lets a test
    /// read what loading recorded.
    /// </summary>
    private static (LayoutProvider Provider, MetadataDocumentsCollector Collector) Create(string folder, ConfigurationsInfo? info = null)
    {
        var parser = new UiItemsParser();
        var filter = new ComponentFilter();
        var features = new SimpleDynamicFeaturesChecker();
        var dralavoConfiguration = new BasicDralavoConfiguration();
        var collector = new MetadataDocumentsCollector(new XmlHelper(), filter, new FilesLoader(), features,
            Options.Create(new ConfigurationOptions()), info ?? new ConfigurationsInfo(), dralavoConfiguration);
        // A successful load returns the folder it read.
        Assert.Equal(folder, collector.InitFromFileSystem(DeviceFamily.FMB, "FMB", ConfigurationSourceType.External, folder));

        var fillHelper = new LayoutFillHelper(parser, new GroupBoxFillHelper(collector, parser),
            new SegmentElementsFillHelper(parser), new ScheduleFillHelper(parser), collector);
        return (new LayoutProvider(new ComponentProcessingHelper(), fillHelper, filter, collector,
            new LayoutCleanHelper(null, dralavoConfiguration, features), parser), collector);
    }

    [Fact]
    public void Builds_the_layout_of_a_hardware_version_from_its_configuration_documents()
    {
        var (provider, collector) = Create(WriteDocuments());
        // FmType comes from the hardware document and Version from the matching release.
        var layout = provider.Provide("FMB:1", new Version(1, 0)).Value;

        Assert.Equal(("FMB:1", "FMB001", "1.0", DeviceFamily.FMB), (layout.HwVersion, layout.FmType, layout.Version, layout.DeviceFamily));
        var segments = layout.MenuItems.Single().Frames.Single().Blocks.Single().Segments;
        // 104 is absent from Base.xml and the Bluetooth segment has no component; both drop out
        // through OfType on null.
        Assert.Equal(["100", "101", "102", "103"], segments.Select(s => s.Component?.ParameterId).OfType<string>());
        Assert.IsType<NumberInput>(segments[0].Component);
        Assert.Equal("Apn", segments[1].Component.Validate);
        // Validations are kept by the collector per family.
        Assert.Equal("^[a-z.]*$", collector.GetAllValidationModels()[DeviceFamily.FMB].Validations.Single(v => v.Name == "Apn").Regex);
        Assert.Equal([0, 1], segments[2].Component.CollectionConfig.CollectionItems.Select(i => i.Value));
        // The dialog node's BindToParameter is read as a number.
        Assert.Equal(100, segments.Single(s => s.BluetoothView != null).BluetoothView.BluetoothDialog.Nodes.Single().BindToParameter);
    }

    [Fact]
    public void Components_and_collection_items_of_an_attribute_the_hardware_lacks_are_dropped()
    {
        // FMB:2 lacks BLE, so component 103 and the Deep item are dropped.
        var layout = Create(WriteDocuments()).Provider.Provide("FMB:2", new Version(1, 0)).Value;

        var segments = layout.MenuItems.Single().Frames.Single().Blocks.Single().Segments;
        Assert.Equal(["100", "101", "102"], segments.Select(s => s.Component?.ParameterId).OfType<string>());
        Assert.Equal([0], segments[2].Component.CollectionConfig.CollectionItems.Select(i => i.Value));
    }

    [Fact]
    public void Unknown_hardware_and_software_versions_fail()
    {
        var provider = Create(WriteDocuments()).Provider;

        // FMB:9 is not in the hardware document, and 0.5 is below the only release.
        Assert.True(provider.Provide("FMB:9", new Version(1, 0)).IsFailure);
        Assert.True(provider.Provide("FMB:1", new Version(0, 5)).IsFailure);
    }

    [Fact]
    public void A_family_whose_last_release_is_end_of_life_and_that_has_no_lists_loads_but_fails_to_provide()
    {
        var folder = WriteDocuments();
        // With an end-of-life last release and no Lists.xml, loading still returns the folder, no
        // minimum firmware version is recorded, and Provide fails.
        File.WriteAllText(Path.Combine(folder, "BaseExtension.xml"),
            """<BaseExtensions><Software Version="1.0" Title="FW 03.27.07" /><Software Version="1.1" Title="FW 03.28.00" EOL="true" /></BaseExtensions>""");
        File.Delete(Path.Combine(folder, "Lists.xml"));
        var info = new ConfigurationsInfo();
        var provider = Create(folder, info).Provider;

        Assert.Null(info.GetMinConfigurableFirmwareVersion(DeviceFamily.FMB));
        Assert.True(provider.Provide("FMB:1", new Version(1, 0)).IsFailure);
    }

    [Fact]
    public void Directory_runner_reports_a_document_that_does_not_read_back_as_written()
    {
        var folder = WriteDocuments();
        // An element the list model does not know does not read back as written.
        File.WriteAllText(Path.Combine(folder, "Lists.xml"), "<ListConfigurations><Unknown /></ListConfigurations>");
        var report = Path.Combine(folder, "report");
        var writer = new ReportWriter();
        writer.Init(report);

        new DirectoryRunner(new FilesLoader(), new Validator(writer, new XmlHelper()), writer).AnalyseDir(folder);

        // The original text is saved under the report folder as the folder name plus
        // Lists_orig.xml.
        Assert.True(File.Exists(Path.Combine(report, Path.GetFileName(folder) + "Lists_orig.xml")));
    }
}
