using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Extensions;

public static class NackResponseExtensions
{
    /// <summary>
    /// Names the error of a rejected request: modem (CME) errors by their name, others by category
    /// and code.
    /// </summary>
    public static string Localize(this NACKResponse nack)
    {
        var category = (NACKResponse.Types.ErrorCategory)nack.Category;
        return category == NACKResponse.Types.ErrorCategory.EcatCme
            ? ((NACKResponse.Types.ECAT_CME_Error)nack.ErrorCode).ToString()
            : $"{category} {nack.ErrorCode}";
    }
}
