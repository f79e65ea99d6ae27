namespace Configurator.Shared.DeviceInternalStatuses;

/// <summary>
/// One named status value read from the device, with the group it is shown in.
/// </summary>
public class InternalStatus
{
    public InternalStatus()
    {
    }

    public InternalStatus(string name, InternalStatusGroup group)
    {
        Name = name;
        Group = group;
    }

    public InternalStatus(string name, object value, InternalStatusGroup group = default)
    {
        Name = name;
        Value = value;
        Group = group;
    }

    public string Name { get; }

    public object Value { get; set; }

    public InternalStatusGroup Group { get; }
}
