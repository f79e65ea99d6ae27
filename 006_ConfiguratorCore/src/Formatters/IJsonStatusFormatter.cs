/*
 * Formats mapped IO statuses, or FT IO statuses together with their IO items, into strings.
 */
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Core.Formatters;

public interface IJsonStatusFormatter
{
    string FormatIoStatuses(MappedIoStatuses statuses);

    string FormatFtIoStatuses(FtIoStatuses ftIoStatuses, IEnumerable<IoItem> ioItems);

}
