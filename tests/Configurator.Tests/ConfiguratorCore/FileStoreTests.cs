using Configurator.Core.Configuration;
using Configurator.Core.Portation;
using Configurator.Shared.Models.LayoutModel;
using Configurator.StaticResources;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

/// <summary>
/// Each test gets a new instance and so a unique temporary path; Dispose deletes it.
/// </summary>
public sealed class FileStoreTests : IDisposable
{
    private readonly FileStore _store = new();
    private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");

    [Fact]
    public void A_configuration_written_by_FileStore_opens_from_its_path_and_as_an_upload()
    {
        var layout = new Layout { Version = "03.28.01", HwVersion = "FMB920", Title = "Basic", FmType = "FMB920", SpecId = 2 };
        var portation = new ConfigurationPortation(layout, "1.2.3");
        // This value contains a colon, the same mark that separates id from value in the file, and
        // it must still read back whole.
        portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem { Id = 2001, Value = "internet:apn" });
        portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem { Id = 102, Value = "5" });
        Assert.True(_store.SemiColonSeparated(portation, _path, gzip: true).IsSuccess);

        var open = new OpenConfiguration(_store);
        using var upload = File.OpenRead(_path);
        // Reading from the path and from an open stream must give the same header values and the
        // same parameters, in the same order.
        foreach (var read in new[] { open.GetConfiguration(_path).Value, open.GetConfiguration(upload, "basic.cfg").Value })
        {
            Assert.Equal(("03.28.01", "FMB920", 2), (read.Version, read.HwVersion, read.SpecId));
            Assert.Equal([(2001, "internet:apn"), (102, "5")], read.ParameterObjects.Select(p => (p.Id, p.Value)));
        }
    }

    [Fact]
    public void A_file_that_is_not_gzip_is_refused()
    {
        // Plain text is refused even though it follows the header format, because only gzip
        // content is accepted.
        File.WriteAllText(_path, "HwVersion:FMB920;");
        var open = new OpenConfiguration(_store);
        using var upload = File.OpenRead(_path);

        Assert.Equal(Resources.FailedToDeserialize, open.GetParameters(_path).Error);
        Assert.Equal(Resources.FailedToDeserialize, open.GetParameters(upload, "plain.cfg").Error);
    }

    [Fact]
    public void Saving_fewer_bytes_over_a_file_leaves_only_them()
    {
        Assert.True(_store.Save(_path, "0123456789"u8.ToArray()).IsSuccess);
        // The shorter write must truncate the file, leaving no tail of the longer earlier
        // contents.
        Assert.True(_store.Save(_path, "abc"u8.ToArray()).IsSuccess);

        Assert.Equal("abc"u8.ToArray(), File.ReadAllBytes(_path));
    }

    public void Dispose() => File.Delete(_path);
}
