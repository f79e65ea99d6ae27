/*
 * Builds socket models for up to six device sockets from internal statuses keyed by numeric
 * parameter id. Map copies the matching response values into a per-instance table of named slots.
 * It then passes each socket's status, type, IP and port slots, plus a usage slot for sockets 0 to
 * 3, to a socket-specific routine that returns a model or null. Sockets 0 and 1 each have their
 * own usage enum, 2 and 3 share one, and 4 and 5 have none. The result lists the non-null models
 * in socket order, 0 to 5.
 */
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.DeviceInternalStatuses.Sockets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using IPAddress = System.Net.IPAddress;
using Sockets = Configurator.Shared.DeviceInternalStatuses.Sockets;

namespace Configurator.Core.DeviceInternalStatus.Mappers;
public class SocketsMapper : ISocketsMapper
{
    /// <summary>
    /// Slots keyed by parameter id; each keeps its name and group while Map replaces its value. The
    /// table lives as long as the mapper, so an id absent from a later response keeps the value
    /// from the previous call.
    /// </summary>
    private readonly Dictionary<uint, InternalStatus> _socketStatuses;

    public SocketsMapper()
    {
        // Every id that Map reads is seeded here, so the indexer lookups in Map cannot miss, even
        // when the response is empty.
        _socketStatuses = new Dictionary<uint, InternalStatus>
        {
            { 517, new InternalStatus("Socket0Status", InternalStatusGroup.Socket0) },
            { 518, new InternalStatus("Socket0Type", InternalStatusGroup.Socket0) },
            { 519, new InternalStatus("Socket0Ip", InternalStatusGroup.Socket0) },
            { 520, new InternalStatus("Socket0Port", InternalStatusGroup.Socket0) },
            { 548, new InternalStatus("Socket0UsageType", InternalStatusGroup.Socket0) },
            { 521, new InternalStatus("Socket1Status", InternalStatusGroup.Socket0) },
            { 522, new InternalStatus("Socket1Type", InternalStatusGroup.Socket0) },
            { 523, new InternalStatus("Socket1Ip", InternalStatusGroup.Socket0) },
            { 524, new InternalStatus("Socket1Port", InternalStatusGroup.Socket0) },
            { 549, new InternalStatus("Socket1UsageType", InternalStatusGroup.Socket0) },
            { 525, new InternalStatus("Socket2Status", InternalStatusGroup.Socket0) },
            { 526, new InternalStatus("Socket2Type", InternalStatusGroup.Socket0) },
            { 527, new InternalStatus("Socket2Ip", InternalStatusGroup.Socket0) },
            { 528, new InternalStatus("Socket2Port", InternalStatusGroup.Socket0) },
            { 529, new InternalStatus("Socket3Status", InternalStatusGroup.Socket0) },
            { 530, new InternalStatus("Socket3Type", InternalStatusGroup.Socket0) },
            { 531, new InternalStatus("Socket3Ip", InternalStatusGroup.Socket0) },
            { 532, new InternalStatus("Socket3Port", InternalStatusGroup.Socket0) },
            { 533, new InternalStatus("Socket4Status", InternalStatusGroup.Socket0) },
            { 534, new InternalStatus("Socket4Type", InternalStatusGroup.Socket0) },
            { 535, new InternalStatus("Socket4Ip", InternalStatusGroup.Socket0) },
            { 536, new InternalStatus("Socket4Port", InternalStatusGroup.Socket0) },
            { 537, new InternalStatus("Socket5Status", InternalStatusGroup.Socket0) },
            { 538, new InternalStatus("Socket5Type", InternalStatusGroup.Socket0) },
            { 539, new InternalStatus("Socket5Ip", InternalStatusGroup.Socket0) },
            { 540, new InternalStatus("Socket5Port", InternalStatusGroup.Socket0) },
            { 554, new InternalStatus("Socket2UsageType", InternalStatusGroup.Socket0) },
            { 555, new InternalStatus("Socket3UsageType", InternalStatusGroup.Socket0) },
        };
    }

    public IEnumerable<SocketsModelBase> Map(IDictionary<uint, InternalStatus> response)
    {
        // Inner join on id: only ids present in both tables are updated, each with a new
        // InternalStatus that keeps the slot's name and group and takes the response value; extra
        // response ids are ignored.
        _socketStatuses.Join(response,
            x => x.Key,
            y => y.Key,
            (x, y) => new { x.Key, Status = new InternalStatus(x.Value.Name, y.Value.Value, x.Value.Group) }).ToList().ForEach(x => { _socketStatuses[x.Key] = x.Status; });

        List<SocketsModelBase> sockets = new();
        SocketsModelBase socket0 = MapSocket0(
            _socketStatuses[517],
            _socketStatuses[518],
            _socketStatuses[519],
            _socketStatuses[520],
            _socketStatuses[548]);

        SocketsModelBase socket1 = MapSocket1(
            _socketStatuses[521],
            _socketStatuses[522],
            _socketStatuses[523],
            _socketStatuses[524],
            _socketStatuses[549]);

        // Sockets 2 and 3 share one usage enum and appear only when a usage other than DisabledServer is
        // reported.
        SocketsModelBase socket2 = MapSocket2_3(
            _socketStatuses[525],
            _socketStatuses[526],
            _socketStatuses[527],
            _socketStatuses[528],
            _socketStatuses[554]);

        SocketsModelBase socket3 = MapSocket2_3(
            _socketStatuses[529],
            _socketStatuses[530],
            _socketStatuses[531],
            _socketStatuses[532],
            _socketStatuses[555]);

        SocketsModelBase socket4 = MapSocket(
            _socketStatuses[533],
            _socketStatuses[534],
            _socketStatuses[535],
            _socketStatuses[536],
            SocketNumber.Sock4);

        SocketsModelBase socket5 = MapSocket(
            _socketStatuses[537],
            _socketStatuses[538],
            _socketStatuses[539],
            _socketStatuses[540],
            SocketNumber.Sock5);

        // Null models, from sockets that are closed, missing or hidden by their usage, are left
        // out, so list positions need not match socket numbers.
        if (socket0 != null)
        {
            sockets.Add(socket0);
        }

        if (socket1 != null)
        {
            sockets.Add(socket1);
        }

        if (socket2 != null)
        {
            sockets.Add(socket2);
        }

        if (socket3 != null)
        {
            sockets.Add(socket3);
        }

        if (socket4 != null)
        {
            sockets.Add(socket4);
        }

        if (socket5 != null)
        {
            sockets.Add(socket5);
        }

        return sockets;
    }

    /// <summary>
    /// Used directly for sockets 4 and 5 and as the fallback for 0 and 1 when no usage parses. A
    /// null or closed status gives null; otherwise it returns an up model tagged with the socket
    /// number, whose address, type and port may each be null if unreadable.
    /// </summary>
    private static SocketsModelBase MapSocket(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, SocketNumber number)
    {
        if (status.Value == null || IsStatusClosed(status))
        {
            return null;
        }

        string address = ParseIp(ip);
        NetworkType? networkType = ParseNetworkType(type);
        string p = ParsePort(port);

        return new SocketsModelWithoutUsage(address, networkType, p, Sockets.Status.Up, number);
    }

    /// <summary>
    /// Same checks as the overload above, but the model carries the parsed usage enum instead of a
    /// socket number; a nullable usage value binds here through boxing to Enum.
    /// </summary>
    private static SocketsModelBase MapSocket(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, Enum usedFor)
    {
        if (status.Value == null || IsStatusClosed(status))
        {
            return null;
        }

        string address = ParseIp(ip);
        NetworkType? networkType = ParseNetworkType(type);
        string p = ParsePort(port);

        return new SocketsModelWithUsage(address, networkType, p, Sockets.Status.Up, usedFor);
    }

    private static string ParsePort(InternalStatus port)
    {
        // Port text is passed on as it is, with no numeric check.
        return port?.Value?.ToString();
    }

    private static NetworkType? ParseNetworkType(InternalStatus type)
    {
        // Enum.TryParse accepts a member name or a number, so a numeric string parses even when no
        // member has that value.
        return type.Value is not null && Enum.TryParse(type.Value.ToString(), out NetworkType networkType) ? networkType : null;
    }

    private static string ParseIp(InternalStatus ip)
    {
        if (ip.Value is not null && uint.TryParse(ip.Value.ToString(), out uint ipAddress))
        {
            return new IPAddress(ipAddress).ToString();
        }

        return null;
    }

    /// <summary>
    /// Socket 1: a null or closed status hides it completely, and an unreadable usage falls back to
    /// a model tagged Sock1.
    /// </summary>
    private static SocketsModelBase MapSocket1(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usage)
    {
        Sock1Usage? usedFor = null;

        if (usage.Value is not null && Enum.TryParse(usage.Value.ToString(), out Sock1Usage actual))
        {
            usedFor = actual;
        }

        if (status.Value == null)
        {
            return null;
        }

        if (IsStatusClosed(status))
        {
            return null;
        }

        if (usedFor == null)
        {
            return MapSocket(status, type, ip, port, SocketNumber.Sock1);
        }

        return MapSocket(status, type, ip, port, usedFor);
    }

    /// <summary>
    /// Unlike sockets 1, 4 and 5, a closed socket 0 still yields a model with no address, type or
    /// port and Status.None, tagged with the usage if one parsed, otherwise with Sock0.
    /// </summary>
    private static SocketsModelBase MapSocket0(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usedForStatus)
    {
        Sock0Usage? usedFor = null;

        if (usedForStatus.Value is not null && Enum.TryParse(usedForStatus.Value.ToString(), out Sock0Usage actual))
        {
            usedFor = actual;
        }

        if (status.Value == null)
        {
            return null;
        }

        if (IsStatusClosed(status))
        {
            return usedFor.HasValue
                ? new SocketsModelWithUsage(null, null, null, Sockets.Status.None, usedFor)
                : new SocketsModelWithoutUsage(null, null, null, Sockets.Status.None, SocketNumber.Sock0);
        }

        return usedFor == null
            ? MapSocket(status, type, ip, port, SocketNumber.Sock0)
            : MapSocket(status, type, ip, port, usedFor);
    }

    private static SocketsModelBase MapSocket2_3(InternalStatus status, InternalStatus type, InternalStatus ip, InternalStatus port, InternalStatus usedForStatus)
    {
        Sock23Usage? usedFor = null;

        if (usedForStatus.Value is not null && Enum.TryParse(usedForStatus.Value.ToString(), out Sock23Usage actual))
        {
            usedFor = actual;
        }

        if (status.Value == null)
        {
            return null;
        }

        // A missing or disabled-server usage hides socket 2 or 3 even when it is open.
        if (usedFor == null)
        {
            return null;
        }

        if (usedFor == Sock23Usage.DisabledServer)
        {
            return null;
        }

        // Once a usage is known, a closed socket still appears as a Status.None model with empty
        // address, type and port.
        if (IsStatusClosed(status))
        {
            return new SocketsModelWithUsage(null, null, null, Sockets.Status.None, usedFor);
        }

        return MapSocket(status, type, ip, port, usedFor);
    }

    /// <summary>
    /// Callers must check status.Value for null first, because ToString is called on it. When the
    /// text is neither a Status name nor a number, TryParse leaves s at the enum's default value,
    /// so the result then depends on whether None is that default.
    /// </summary>
    private static bool IsStatusClosed(InternalStatus status)
    {
        Enum.TryParse(status.Value.ToString(), out Sockets.Status s);
        return s == Sockets.Status.None;
    }
}
