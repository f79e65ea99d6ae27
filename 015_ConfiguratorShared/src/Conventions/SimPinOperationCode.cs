namespace Configurator.Shared.Conventions
{
    /// <summary>
    /// Implicit values from zero; reordering changes the codes.
    /// </summary>
    public enum SimPinOperationCode
    {
        DisablePinProtection,
        EnablePinProtection,
        ChangePin,
        EnterPin,
        ToggleActiveSim
    }
}
