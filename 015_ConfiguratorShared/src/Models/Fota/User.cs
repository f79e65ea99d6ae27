namespace Configurator.Shared.Models.Fota;

/// <summary>
/// The account signed in to the firmware-over-the-air service.
/// </summary>
public class User
{
    public string Email { get; set; }
}
