/*
 * Sorts the IO values from a device status response into the lists of a MappedIoStatuses, using
 * the layout's IO item definitions to decide where each value goes. Map walks the IO items, finds
 * each item's value by IoId and applies the checks in a fixed order: TST100 lock entries, then
 * external data, then a name match against the internal statuses. Only items that pass all of
 * these become plain IO statuses carrying a "value units" string.
 */
using System.Globalization;
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Conventions;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;

namespace Configurator.Core.DeviceInternalStatus.Mappers;

public class IoStatusesMapper : IIoStatusesMapper
{
    private static readonly IReadOnlyCollection<int> LlsSensorsIdList = new List<int>
    {
        50180,
        50290,
        50410,
        50420,
        50430,
        50440,
        50450
    };

    private static readonly IReadOnlyCollection<int> Fmb640CanIdsList = new List<int>
    {
        75000,
        75010,
        75020,
        75030,
        75040,
        75050,
        75060,
        75070,
        75080,
        75090
    };

    /// <summary>
    /// Driven by ioItems rather than by the response, so response keys with no matching item are
    /// never mapped. The response is searched linearly for each item, and when a key repeats, its
    /// first occurrence is used.
    /// </summary>
    public MappedIoStatuses Map(List<ResponseValueT<uint, StatusData>> response, IEnumerable<LayoutModels.IoItems.IoItem> ioItems, Dictionary<uint, InternalStatus> internalStatuses, bool tst100LockFunctionality)
    {
        var mappedStatuses = new MappedIoStatuses();
        foreach (LayoutModels.IoItems.IoItem ioItem in ioItems)
        {
            // IDs in Fmb640CanIdsList are skipped before any lookup, so they never reach any list.
            if (Fmb640CanIdsList.Contains(ioItem.IoId))
            {
                continue;
            }
            
            ResponseValueT<uint, StatusData> ioStatus = response.FirstOrDefault(x => ioItem.IoId == x.Key);
            if (ioStatus == default)
            {
                continue;
            }

            // An LLS sensor is recorded without a continue, so the same item still goes through
            // the checks below and can also land in another list.
            if (LlsSensorsIdList.Contains(ioItem.IoId))
            {
                mappedStatuses.LlsSensorsStatuses.Add(new LlsSensor(ioItem.IoId, ioItem.Name));
            }

            // The lock check runs first, so an ID claimed by a TST100 lock entry is never also
            // reported as external data or as a plain IO status.
            if (IsLockFunctionalityFound(tst100LockFunctionality, mappedStatuses, ioItem, ioStatus))
            {
                continue;
            }
            
            if (IsExternalDataDetected(mappedStatuses, ioItem, ioStatus))
            {
                continue;
            }

            // Matches on Name alone with an ordinal, case-sensitive comparison. A shared name such
            // as Gps matches regardless of the entry's group.
            KeyValuePair<uint, InternalStatus> foundInternalStatus = internalStatuses.FirstOrDefault(x =>
                string.Equals(x.Value.Name, ioItem.Name, StringComparison.Ordinal));

            if (foundInternalStatus.Value != null)
            {
                continue;
            }

            // For example, ConvertedValue 12 with Units "V" gives "12 V"; null Units gives "12 "
            // with a trailing space.
            mappedStatuses.IoItemStatuses.Add(new InternalStatus(ioItem.Name ?? ioItem.Name, $"{ioStatus.Value.ConvertedValue} {ioItem.Units}", ioItem.IoId, InternalStatusGroup.IoExternalStatuses));
        }

        return mappedStatuses;
    }

    private bool IsExternalDataDetected(MappedIoStatuses mappedIoStatuses, LayoutModels.IoItems.IoItem ioItem, ResponseValueT<uint, StatusData> io)
    {
        if (!ioItem.ExternalData)
        {
            return false;
        }

        InternalStatus newInternalStatus = new InternalStatus(ioItem.IoId.ToString(CultureInfo.InvariantCulture) ?? ioItem.Name, $"{io.Value.ConvertedValue} {ioItem.Units}", InternalStatusGroup.IoExternalStatuses);
        if (!string.IsNullOrEmpty(ioItem.CommandMask))
        {
            // CommandMask is read as hexadecimal, so "1A" becomes 26, and the result is cast to
            // ExtendedStatusDataGroups. A string that is not valid hex makes Convert.ToInt64
            // throw.
            var statusDataGroup = (ExtendedStatusDataGroups)Convert.ToInt64(ioItem.CommandMask, 16);
            if (statusDataGroup.HasFlag(ExtendedStatusDataGroups.StatusFmb64xCan))
            {
                mappedIoStatuses.FmsIoStatuses.Add(newInternalStatus);
            }

            if (statusDataGroup.HasFlag(ExtendedStatusDataGroups.StatusTco))
            {
                mappedIoStatuses.TachographIoStatuses.Add(newInternalStatus);
            }

            // An item with a mask is consumed even if neither flag is set, and in that case it
            // goes into no list. With both flags set it goes into both lists.
            return true;
        }

        mappedIoStatuses.IoExternalStatuses.Add(newInternalStatus);
        return true;
    }

    private bool IsLockFunctionalityFound(bool tst100LockFunctionality, MappedIoStatuses mappedIoStatuses, LayoutModels.IoItems.IoItem ioItem, ResponseValueT<uint, StatusData> io)
    {
        if (!tst100LockFunctionality)
        {
            return false;
        }

        // Matches only entries already present in Tst100LockStatuses. This method updates their
        // values and never adds new entries.
        LockInternalStatuses? lockStatuses = mappedIoStatuses.Tst100LockStatuses.FirstOrDefault(x => x.LockStatusId == ioItem.IoId);
        if (lockStatuses != null)
        {
            // A value that is not a whole number, such as "12.5", leaves the old value in place,
            // yet the item is still consumed because the method returns true.
            if (int.TryParse(io.Value.ConvertedValue.ToString(), out int lockStatusValue))
            {
                lockStatuses.LockStatusValue = lockStatusValue;
            }

            return true;
        }

        LockInternalStatuses? lockBatteryStatuses = mappedIoStatuses.Tst100LockStatuses.FirstOrDefault(x => x.BatteryLevelStatusId == ioItem.IoId);
        if (lockBatteryStatuses != null)
        {
            if (int.TryParse(io.Value.ConvertedValue.ToString(), out int batteryStatusValue))
            {
                lockBatteryStatuses.BatteryLevelStatusValue = batteryStatusValue;
            }

            return true;
        }

        return false;
    }
}
