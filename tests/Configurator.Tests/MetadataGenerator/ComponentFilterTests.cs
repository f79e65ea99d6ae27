/*
 * Deserializes a small BaseExtensions document and checks how ComponentFilter picks the chain of
 * software releases for a requested version. It then checks that only the hardware sections
 * matching a hardware version are kept, with the sections of an extended hardware folded in. The
 * last test checks that FilteringHelpers copies an IOItem's attributes into an IOItemFilter.
 */
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Filtering;
using MetadataGenerator.Helpers;
using Xunit;

namespace Configurator.Tests.MetadataGenerator;

public class ComponentFilterTests
{
    private const string Document = """
        <BaseExtensions>
          <Software Version="1.0" Title="FW 01.00">
            <Hardware Version="FMB:1"><Add><Item Guid="a"><NumberInput ParameterId="100" /></Item></Add></Hardware>
          </Software>
          <Software Version="1.1" DiffFor="1.0" Title="FW 01.01">
            <Hardware Version="FMB:[2-3]" Extends="FMB:1"><Remove><Item Guid="b" /></Remove></Hardware>
          </Software>
          <Software Version="2.0" Title="FW 02.00" />
        </BaseExtensions>
        """;

    /// <summary>
    /// Each call deserializes the document anew, so tests that change the returned softwares never
    /// share objects.
    /// </summary>
    private static BaseExtensions Read() =>
        (BaseExtensions)new XmlSerializer(typeof(BaseExtensions)).Deserialize(new StringReader(Document))!;

    /// <summary>
    /// A request for 1.5 gives 1.0, which 1.1 is a diff for, then 1.1, the nearest release not
    /// above 1.5. With no version only 2.0 comes back, and 0.9, below every release, throws.
    /// </summary>
    [Fact]
    public void Software_chain_runs_from_the_base_release_to_the_nearest_release_not_above_the_request()
    {
        var filter = new ComponentFilter();

        Assert.Equal(["1.0", "1.1"], filter.FilterSoftwares(Read(), new Version(1, 5)).Select(s => s.Version));
        Assert.Equal(["2.0"], filter.FilterSoftwares(Read(), null).Select(s => s.Version));
        Assert.Throws<KeyNotFoundException>(() => filter.FilterSoftwares(Read(), new Version(0, 9)));
    }

    [Fact]
    public void Only_the_hardware_sections_that_name_the_hardware_version_are_applied()
    {
        var filter = new ComponentFilter();
        var forFirst = filter.FilterSoftwares(Read(), new Version(1, 1));
        // Two separate results are taken because UpdateSoftwaresForHardware changes the softwares
        // it is given.
        var forSecond = filter.FilterSoftwares(Read(), new Version(1, 1));

        // The lowercase "fmb:1" is expected to match "FMB:1", and "FMB:2" to fall in the range
        // "FMB:[2-3]".
        filter.UpdateSoftwaresForHardware(forFirst, "fmb:1", null);
        filter.UpdateSoftwaresForHardware(forSecond, "FMB:2", null);

        Assert.Equal("a", Assert.Single(forFirst[0].Add.Items).Guid);
        Assert.Null(forFirst[1].Remove);
        Assert.Null(forSecond[0].Add);
        Assert.Equal("b", Assert.Single(forSecond[1].Remove.Items).Guid);
        Assert.All(forFirst.Concat(forSecond), software => Assert.Empty(software.Hardwares));
    }

    [Fact]
    public void A_hardware_range_that_extends_another_hardware_gets_the_sections_of_the_extended_one()
    {
        var filter = new ComponentFilter();
        var softwares = filter.FilterSoftwares(Read(), new Version(1, 1));

        // The extended hardware is folded in first, so the following call for FMB:3 finds FMB:1's
        // Add section with item a.
        filter.UpdateSoftwaresForExtendedHardware(softwares, "FMB:3");
        filter.UpdateSoftwaresForHardware(softwares, "FMB:3", null);

        Assert.Equal("a", Assert.Single(softwares[0].Add?.Items ?? []).Guid);
    }

    [Fact]
    public void An_io_item_filter_takes_the_items_name_and_sms_event_id()
    {
        var filter = (IOItemFilter)FilteringHelpers.CreateFilterWithAttributes(new IOItem { Name = "Ignition", SmsEventId = "239", Label = "Ign" });

        Assert.Equal(("Ignition", "239", "Ign"), (filter.Name, filter.SmsEventId, filter.Label));
    }
}
