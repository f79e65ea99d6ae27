namespace Configurator.Shared.Helpers;

public static class ParameterIdHelper
{
    /// <summary>
    /// Reads a comma delimited id list such as "100, 101,105"; empty entries are skipped.
    /// </summary>
    public static IEnumerable<int> ParseParameterIds(string ids)
    {
        return ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(int.Parse);
    }
}
