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

    public InternalStatus(string name, object value, int id, InternalStatusGroup group)
        : this(name, value, group)
    {
        Id = id;
    }

    /// <summary>
    /// The IO id of a status taken from an IO item; 0 for the device's own statuses.
    /// </summary>
    public int Id { get; }

    public string Name { get; }

    public object Value { get; set; }

    public InternalStatusGroup Group { get; }

    /// <summary>
    /// A copy whose value can change without touching this one.
    /// </summary>
    public InternalStatus Clone() => new(Name, Value, Id, Group);
}
