using System.Text;
using Configurator.Base.Converters;
using Configurator.Core.DeviceInternalStatus;
using Configurator.Core.Models.DeviceStatusMappers;
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.Models.LayoutModel;
using Configurator.StaticResources;
using Jalterex.Tms.ProtoMessages;
using Xunit;
using StorageStatus = Jalterex.Tms.ProtoMessages.STParamStorageStatus.Types.StorageStatus;

namespace Configurator.Tests.ConfiguratorCore;

public class StatusMappingTests
{
    [Fact]
    public void An_fmb_status_reply_becomes_the_status_window_and_updates_the_device_features_and_protocol_version()
    {
        // ExternalData sends the value to ExternalIoInfo with its units appended, and keeps it out
        // of IoInfo.
        var fuel = new IoItem { IoId = 10348, Name = "Fuel level", Units = "l", ExternalData = true };
        var frame = new Frame { Blocks = [new Block { Segments = [new Segment { IoItem = fuel }] }] };
        var device = new CurrentDevice { Layout = new Layout { MenuItems = [new MenuItem { Frames = [frame] }] } };
        // The two storage values are 3 and 8 MB in bytes (n << 20 is n × 1 048 576), and the
        // window shows 8 − 3 = 5 used of 8. The two bytes [0, 42] read big-endian as 42.
        List<ResponseValueT<uint, StatusData>> reply =
        [
            new(0x300, new StatusData(10, Encoding.ASCII.GetBytes("FMB920"))),
            new(0x301, new StatusData(10, Encoding.ASCII.GetBytes("352093081234567"))),
            new(0x30A, new StatusData(4, EndianBitConverter.Big.GetBytes(3u << 20))),
            new(0x30B, new StatusData(4, EndianBitConverter.Big.GetBytes(8u << 20))),
            new(0x100, new StatusData(0, [1])),
            new(0x310, new StatusData(7, EndianBitConverter.Big.GetBytes((ulong)StatusProtocolFeatures.DynamicDouts))),
            new(0x30D, new StatusData(2, [0, 1])),
            new(10348, new StatusData(2, [0, 42]))
        ];

        var statuses = StatusesMapper.GetStatuses(FmbStatusMapper.Map(reply, device), new DeviceInfo(null)).Value;

        Assert.Equal(("FMB920", "352093081234567", $"5 / 8 {Resources.MB}"),
            (statuses.DeviceInfo[Resources.DeviceName], statuses.DeviceInfo[Resources.DeviceImei], statuses.DeviceInfo[Resources.ExtStorageUsedTotal]));
        Assert.Equal(Resources.Fix, statuses.GnssInfo[0][Resources.GnssStatus][Resources.FixStatus]);
        Assert.Equal("42 l", statuses.ExternalIoInfo["10348"]);
        Assert.DoesNotContain("10348", statuses.IoInfo.Keys);
        // Map writes to the device as well as to the status it returns.
        Assert.True(device.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.DynamicDouts));
        // The bytes [0, 1] come back as version 0.1.
        Assert.Equal(new Version(0, 1), device.ProtocolVersion);
    }

    [Fact]
    public void An_ft_status_report_becomes_the_status_window_with_its_io_values()
    {
        // 1 MB free of 4 MB total shows as 3 / 4 used of total.
        var storage = new STParamStorageStatus { Storages = { new StorageStatus { FreeSpaceBytes = 1 << 20, TotalSpaceBytes = 4 << 20 } } };
        var io = new STParamIOElements { IoElements = { new STParamIOElements.Types.STParamIOValue { Id = 66, DoubleValue = 12.5 } } };
        STParameter[] report =
        [
            new() { DevName = new STParamDeviceName { DeviceName = "FT3" } },
            new() { Storage = storage },
            new() { ModemSockets = new ModemSocketStatus() },
            new() { IoElementsBase = io }
        ];

        // ToDictionary throws on a repeated case, so each parameter case may appear in the report
        // only once.
        var status = FtStatusMapper.Map(report.ToDictionary(p => p.ParamCase));
        var statuses = StatusesMapper.GetStatuses(status, new DeviceInfo(null)).Value;

        Assert.Equal(("FT3", $"3 / 4 {Resources.MB}"), (statuses.DeviceInfo[Resources.DeviceName], statuses.DeviceInfo[Resources.ExtStorageUsedTotal]));
        Assert.Equal("12.5", statuses.IoInfo["66"]);
    }
}
