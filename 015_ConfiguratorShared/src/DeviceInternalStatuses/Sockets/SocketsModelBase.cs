using System;

namespace Configurator.Shared.DeviceInternalStatuses.Sockets;

/// <summary>
/// One modem socket as shown in the status view: Type and SocketLabel are resource keys, Socket is
/// the address and port.
/// </summary>
public abstract class SocketsModelBase
{
    protected SocketsModelBase(string address, string port, Status status)
    {
        Address = address;
        Port = port;
        Status = status;
    }

    public string Address { get; }

    public string Port { get; }

    public Status Status { get; }

    public abstract string Type { get; }

    public abstract string SocketLabel { get; }

    /// <summary>
    /// A null Address gives an empty string whatever Port holds. A set Address with a null Port
    /// gives "address:".
    /// </summary>
    public string Socket => Address is null ? string.Empty : $"{Address}:{Port}";
}

public class SocketsModelWithoutUsage : SocketsModelBase
{
    public SocketsModelWithoutUsage(string address, NetworkType? networkType, string port, Status status, SocketNumber number)
        : base(address, port, status)
    {
        NetworkType = networkType;
        Number = number;
    }

    public NetworkType? NetworkType { get; }

    public SocketNumber Number { get; }

    /// <summary>
    /// Empty when the network type is not known.
    /// </summary>
    public override string Type => NetworkType?.ToString() ?? string.Empty;

    /// <summary>
    /// The label is the enum member name of Number.
    /// </summary>
    public override string SocketLabel => Number.ToString();
}

public class SocketsModelWithUsage : SocketsModelBase
{
    public SocketsModelWithUsage(string address, NetworkType? networkType, string port, Status status, Enum usedFor)
        : base(address, port, status)
    {
        NetworkType = networkType;
        UsedFor = usedFor;
    }

    public NetworkType? NetworkType { get; }

    public Enum UsedFor { get; }

    public override string Type => NetworkType?.ToString() ?? string.Empty;

    public override string SocketLabel => UsedFor?.ToString() ?? string.Empty;
}

/// <summary>
/// An FT socket, named by the service that uses it.
/// </summary>
public class FtSocketsModel : SocketsModelBase
{
    private readonly string _service;

    /// <summary>
    /// FT sockets are always reported as up. The port is formatted from uint, so it never has a
    /// sign or separators.
    /// </summary>
    public FtSocketsModel(string ipAddress, uint port, string service) : base(ipAddress, port.ToString(), Status.Up)
    {
        _service = service;
    }

    /// <summary>
    /// Type and SocketLabel both show the service name.
    /// </summary>
    public override string Type => _service;

    public override string SocketLabel => _service;
}
