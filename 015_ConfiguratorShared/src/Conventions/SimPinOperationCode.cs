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
        ToggleActiveSim,

        // The names other parts read for the same values.
        DISABLE_PIN = DisablePinProtection,
        ENABLE_PIN = EnablePinProtection,
        CHANGE_PIN = ChangePin,
        ENTER_PIN = EnterPin,
        ACTIVE_SIM_SLOT = ToggleActiveSim
    }
}
