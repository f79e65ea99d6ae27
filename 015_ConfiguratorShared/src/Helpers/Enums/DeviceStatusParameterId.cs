/*
 * Short-typed status parameter ids, where 784 matches DeviceInfoParameter.ProtocolFeatures. The
 * aliases reuse ids, so MainChipId equals ChipID at 803.
 */
namespace Configurator.Shared.Helpers.Enums
{
    public enum DeviceStatusParameterId : short
    {
        StatusTransferProtocolFeatures = 784,
        LvcanAdapterName = 787,
        LvcanAdapterID = 788,
        LvcanPresence = 790,
        CanChipInformationFrame = 800,
        ChipID = 803,
        TetraFeatures = 810,
        CanConfigInfo = 823,

        // The names other parts read for the same ids.
        LvcanAdapterPresence = LvcanPresence,
        TetraFeatureBits = TetraFeatures,
        MainChipId = ChipID,
        DeviceDescriptionName = CanConfigInfo,
    }
}
