using Configurator.Core.Portation;
using Configurator.Shared.Models.LayoutModel;
using Configurator.StaticResources;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

public class FileStoreTests
{
    private readonly FileStore _store = new();
    private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");

    [Fact]
    public void A_configuration_written_as_gzip_is_read_back_with_its_header_and_values()
    {
        var layout = new Layout { Version = "03.28.01", HwVersion = "FMB920", Title = "Basic", FmType = "FMB920", SpecId = 2 };
        var portation = new ConfigurationPortation(layout, "1.2.3");
        portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem { Id = 2001, Value = "internet:apn" });
        portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem { Id = 102, Value = "5" });

        try
        {
            Assert.True(_store.SemiColonSeparated(portation, _path, gzip: true).IsSuccess);
            var read = _store.SemiColonSeparatedDeserialize(_path, gzip: true).Value;

            Assert.Equal(("03.28.01", "FMB920", 2), (read.Version, read.HwVersion, read.SpecId));
            Assert.Equal([(2001, "internet:apn"), (102, "5")], read.ParameterObjects.Select(p => (p.Id, p.Value)));
        }
        finally
        {
            File.Delete(_path);
        }
    }

    [Fact]
    public void A_file_that_is_not_gzip_is_refused()
    {
        File.WriteAllText(_path, "HwVersion:FMB920;");
        try
        {
            Assert.Equal(Resources.FailedToDeserialize, _store.SemiColonSeparatedDeserialize(_path, gzip: true).Error);
        }
        finally
        {
            File.Delete(_path);
        }
    }
}
