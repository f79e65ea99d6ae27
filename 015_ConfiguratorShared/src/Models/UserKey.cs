namespace Configurator.Shared.Models;

/// <summary>
/// A key the user entered to unlock a service, with what it is for and its state.
/// </summary>
public class UserKey
{
    public int Id { get; set; }

    public string Key { get; set; }

    public UserKeyType Type { get; set; }

    public UserKeyStatus Status { get; set; }
}
