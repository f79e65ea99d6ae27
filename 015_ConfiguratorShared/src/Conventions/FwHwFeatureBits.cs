/*
 * Each value is a bit position, not a mask, so the mask for a feature is 1 << value: Adas = 16
 * gives 0x10000. Bluetooth is a second name for bit 0, so it equals BleFunctionality.
 */
namespace Configurator.Shared.Conventions
{
    public enum FwHwFeatureBits
    {
        BleFunctionality = 0,
        OneWireTemperatureSensorsIds = 1,
        PassengerListSupported = 2,
        LoginListSupported = 3,
        TlsSupported = 4,
        BatterySupportedDevice = 5,
        CallFunctionalitySupported = 6,
        Accelerometer8GSupported = 7,
        Accelerometer16GSupported = 8,
        AutoApnSupport = 9,
        SerialFwUpdateDisabled = 10,
        GnssJammingSupport = 11,
        ESimDualProfileSupport = 12,
        ModemSupportsJamming = 13,
        BlueNrgSupported = 14,
        ObdOemActivation = 15,
        Adas = 16,

        // The names other parts read for the same values.
        Bluetooth = BleFunctionality
    }
}
