/*
 * Builds small layouts in code, loads them into a DtModerator over a fresh DependencyTree, then
 * changes parameter values and checks which parameters and frames the returned visibilities mark
 * disabled. Each test sets up its own logger factory, validator facade and AutoMapper profile. It
 * builds the tree from a layout and starting values before calling an update or default-loading
 * method, which then act on that tree. The cases cover value lists, masks, list dependencies, id
 * deltas, and defaults that fall outside a parameter's bounds.
 */
using AutoMapper;
using Configurator.Core.DependencyTreeContext;
using Configurator.Core.Mappers;
using Configurator.Core.Mappings;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Enums;
using Configurator.Logging.Base;
using Configurator.ParameterEditor.Parameters;
using Configurator.ParameterEditor.Parameters.Validators;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

public class DependencyTreeTests
{
    /// <summary>
    /// Parameter 102 and the frame Gprs follow 101 through value lists ("1,2" and "1"), and 103
    /// follows it through a mask. Moving 101 from 1 to 5 leaves it outside both lists, so all three
    /// are expected to come back disabled.
    /// </summary>
    [Fact]
    public void A_parameter_and_a_frame_that_depend_on_another_are_disabled_when_its_value_leaves_their_values()
    {
        var loggerFactory = DummyLoggerFactoryProvider.Provide();
        var tree = new DependencyTree(loggerFactory, new ParameterValidatorsFacade(loggerFactory));
        var mapper = new Mapper(new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()));
        var moderator = new DtModerator(tree, new ParameterMetadataMapper(mapper), null);
        var mode = new Component { ParameterId = 101, ParameterType = ParameterType.Int32, Min = 0, Max = 10 };
        var apn = new Component { ParameterId = 102, ParameterType = ParameterType.String, VisibilityDependOnId = "101", VisibilityDependOnValues = "1,2" };
        var port = new Component { ParameterId = 103, ParameterType = ParameterType.Int32, VisibilityDependOnMask = "101:F" };
        var frame = new Frame { DependenceName = "Gprs", VisibilityDependOnId = "101", VisibilityDependOnValues = "1" };
        frame.Blocks.Add(new Block { Segments = [new Segment { Component = mode }, new Segment { Component = apn }, new Segment { Component = port }] });
        var layout = new Layout { MenuItems = [new MenuItem { Frames = [frame] }] };

        moderator.BuildAndUpdateDependencyTree(layout, [new ParameterObject { Id = 101, Value = "1" }, new ParameterObject { Id = 102, Value = "apn" }]);
        // Id 555 belongs to no component in the layout, yet the update is still expected to apply
        // 101's new value, as the last assertion checks.
        var response = moderator.UpdateParametersSilently([new ParameterObject { Id = 101, Value = "5" }, new ParameterObject { Id = 555, Value = "1" }]);

        Assert.True(response.Value.Visibilities.Single(v => v.ParameterId == 102).IsDisabled);
        Assert.True(response.Value.Visibilities.Single(v => v.ParameterId == 103).IsDisabled);
        Assert.True(response.Value.Visibilities.Single(v => v.FrameName == "Gprs").IsDisabled);
        Assert.Equal("5", moderator.GetCurrentParameterContextDictionary()[101].ParameterProperties.ParameterValue);
    }

    /// <summary>
    /// Default 3 for 101 equals its starting value, yet 102, which needs 1 or 2, must still come
    /// back disabled. Default 500 for 103 is above its Max of 100 and is expected to be stored as
    /// 100.
    /// </summary>
    [Fact]
    public void Defaults_out_of_bounds_are_fixed_and_a_default_equal_to_the_value_still_refreshes_its_dependants()
    {
        var loggerFactory = DummyLoggerFactoryProvider.Provide();
        var mapper = new Mapper(new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()));
        var moderator = new DtModerator(new DependencyTree(loggerFactory, new ParameterValidatorsFacade(loggerFactory)), new ParameterMetadataMapper(mapper), null);
        var mode = new Component { ParameterId = 101, ParameterType = ParameterType.Int32, Min = 0, Max = 10, Default = "3" };
        var timeout = new Component { ParameterId = 103, ParameterType = ParameterType.Int32, Min = 0, Max = 100, Default = "500" };
        var apn = new Component { ParameterId = 102, ParameterType = ParameterType.String, VisibilityDependOnId = "101", VisibilityDependOnValues = "1,2" };
        var block = new Block { Segments = [new Segment { Component = mode }, new Segment { Component = timeout }, new Segment { Component = apn }] };
        moderator.BuildAndUpdateDependencyTree(new Layout { MenuItems = [new MenuItem { Frames = [new Frame { Blocks = [block] }] }] },
            [new ParameterObject { Id = 101, Value = "3" }, new ParameterObject { Id = 103, Value = "5" }]);

        // Even with an empty list passed, the test expects the layout's Default values to take
        // effect, as the value of 103 afterwards shows.
        var response = moderator.LoadDefaultValues([]);

        Assert.True(response.Visibilities.Single(v => v.ParameterId == 102).IsDisabled);
        Assert.Equal("100", moderator.GetCurrentParameterContextDictionary()[103].ParameterProperties.ParameterValue);
    }

    /// <summary>
    /// Port 202 depends on the list named Servers, which 201 heads. The test expects 202 enabled
    /// while 201 is 5 or 6 and disabled again once 201 returns to 0. Timeout 203 is masked on 202
    /// and must stay enabled in all three responses, whatever 201 holds.
    /// </summary>
    [Fact]
    public void A_list_dependant_is_disabled_again_once_its_item_is_emptied_and_a_parameter_masked_on_it_ignores_the_item()
    {
        var loggerFactory = DummyLoggerFactoryProvider.Provide();
        var mapper = new Mapper(new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()));
        var moderator = new DtModerator(new DependencyTree(loggerFactory, new ParameterValidatorsFacade(loggerFactory)), new ParameterMetadataMapper(mapper), null);
        var server = new Component { ParameterId = 201, ParameterType = ParameterType.Int32, Min = 0, Max = 10, ListName = "Servers" };
        var port = new Component { ParameterId = 202, ParameterType = ParameterType.Int32, Min = 0, Max = 10, DependsOnList = "Servers" };
        var timeout = new Component { ParameterId = 203, ParameterType = ParameterType.Int32, Min = 0, Max = 10, VisibilityDependOnMask = "202:1" };
        var block = new Block { Segments = [new Segment { Component = server }, new Segment { Component = port }, new Segment { Component = timeout }] };
        moderator.BuildAndUpdateDependencyTree(new Layout { MenuItems = [new MenuItem { Frames = [new Frame { Blocks = [block] }] }] },
            [new ParameterObject { Id = 201, Value = "0" }, new ParameterObject { Id = 202, Value = "0" }, new ParameterObject { Id = 203, Value = "0" }]);

        // The updates run in the order 5, 6, 0 against the same moderator, with ToList forcing
        // each one before the assertions. Each response describes the state after its own update.
        var responses = new[] { "5", "6", "0" }.Select(value => moderator.UpdateParametersSilently([new ParameterObject { Id = 201, Value = value }]).Value).ToList();

        Assert.Equal([false, false, true], responses.Select(r => r.Visibilities.Single(v => v.ParameterId == 202).IsDisabled));
        Assert.DoesNotContain(responses, r => r.Visibilities.Single(v => v.ParameterId == 203).IsDisabled);
    }

    /// <summary>
    /// Period 302 has both an id delta of -1, naming 301 (302 - 1), with the value 1, and a mask on
    /// 303. The test expects only 301 to decide whether 302 is disabled.
    /// </summary>
    [Fact]
    public void A_parameter_that_depends_on_a_neighbour_by_an_id_delta_follows_only_that_neighbour()
    {
        var loggerFactory = DummyLoggerFactoryProvider.Provide();
        var mapper = new Mapper(new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()));
        var moderator = new DtModerator(new DependencyTree(loggerFactory, new ParameterValidatorsFacade(loggerFactory)), new ParameterMetadataMapper(mapper), null);
        var mode = new Component { ParameterId = 301, ParameterType = ParameterType.Int32, Min = 0, Max = 10 };
        var period = new Component { ParameterId = 302, ParameterType = ParameterType.Int32, Min = 0, Max = 10, VisibilityDependOnIdDelta = "-1", VisibilityDependOnValues = "1", VisibilityDependOnMask = "303:F" };
        var power = new Component { ParameterId = 303, ParameterType = ParameterType.Int32, Min = 0, Max = 10 };
        var block = new Block { Segments = [new Segment { Component = mode }, new Segment { Component = period }, new Segment { Component = power }] };
        moderator.BuildAndUpdateDependencyTree(new Layout { MenuItems = [new MenuItem { Frames = [new Frame { Blocks = [block] }] }] },
            [new ParameterObject { Id = 301, Value = "1" }, new ParameterObject { Id = 303, Value = "0" }]);

        // Changing 303 to 2 leaves 302 enabled, since its mask is not followed. Then 301 moving
        // from 1 to 4 leaves the value list, and 302 is disabled.
        var responses = new[] { (303, "2"), (301, "4") }.Select(change => moderator.UpdateParametersSilently([new ParameterObject { Id = change.Item1, Value = change.Item2 }]).Value).ToList();

        Assert.Equal([false, true], responses.Select(r => r.Visibilities.Single(v => v.ParameterId == 302).IsDisabled));
    }
}
