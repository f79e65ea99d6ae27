using AutoMapper;
using Configurator.Core.DependencyTreeContext;
using Configurator.Core.Mappers;
using Configurator.Core.Mappings;
using Configurator.Core.Parameters.DependencyBuilder;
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
    [Fact]
    public void A_parameter_and_a_frame_that_depend_on_another_are_disabled_when_its_value_leaves_their_values()
    {
        var loggerFactory = DummyLoggerFactoryProvider.Provide();
        var tree = new DependencyTree(loggerFactory, new ParameterValidatorsFacade(loggerFactory));
        var mapper = new Mapper(new MapperConfiguration(cfg => cfg.AddProfile<MetadataProfile>()));
        var moderator = new DtModerator(tree, new DependencyBuilder(tree), new ParameterMetadataMapper(mapper), null);
        var mode = new Component { ParameterId = 101, ParameterType = ParameterType.Int32, Min = 0, Max = 10 };
        var apn = new Component { ParameterId = 102, ParameterType = ParameterType.String, VisibilityDependOnId = "101", VisibilityDependOnValues = "1,2" };
        var frame = new Frame { DependenceName = "Gprs", VisibilityDependOnId = "101", VisibilityDependOnValues = "1" };
        frame.Blocks.Add(new Block { Segments = [new Segment { Component = mode }, new Segment { Component = apn }] });
        var layout = new Layout { MenuItems = [new MenuItem { Frames = [frame] }] };

        moderator.BuildAndUpdateDependencyTree(layout, [new ParameterObject { Id = 101, Value = "1" }, new ParameterObject { Id = 102, Value = "apn" }]);
        var response = moderator.UpdateParametersSilently([new ParameterObject { Id = 101, Value = "3" }, new ParameterObject { Id = 555, Value = "1" }]);

        Assert.True(response.Value.Visibilities.Single(v => v.ParameterId == 102).IsDisabled);
        Assert.True(response.Value.Visibilities.Single(v => v.FrameName == "Gprs").IsDisabled);
        Assert.Equal("3", moderator.GetCurrentParameterContextDictionary()[101].ParameterProperties.ParameterValue);
    }
}
