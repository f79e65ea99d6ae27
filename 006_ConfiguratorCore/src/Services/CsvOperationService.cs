using System.IO;
using Configurator.Data;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.List;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services;

/// <summary>
/// Reads list values from CSV files. A value ends at a line break, a comma or a semicolon; blank
/// values are skipped.
/// </summary>
public class CsvOperationService
{
    private static readonly char[] Separators = ['\r', '\n', ',', ';'];

    private readonly IDataService _dataService;

    public CsvOperationService(IDataService dataService)
    {
        _dataService = dataService;
    }

    /// <summary>
    /// Returns the values in file order for the named list of the configuration; a file with more
    /// values than the list holds is refused.
    /// </summary>
    public async Task<Result<IList<string>>> LoadCsvForListConfigAsync(int configurationId, string listConfigName, Stream csvStream, CancellationToken ct)
    {
        var layout = await _dataService.GetLayoutAsync(configurationId);
        var listConfig = layout?.FindAllElements<ListConfiguration>().FirstOrDefault(list => list.Name == listConfigName);
        if (listConfig is null)
        {
            return Result.Fail<IList<string>>(Resources.TableNameNotFound);
        }

        using var reader = new StreamReader(csvStream);
        var content = await reader.ReadToEndAsync(ct);
        IList<string> values = content
            .Split(Separators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(value => value.Trim('"'))
            .Where(value => value.Length > 0)
            .ToList();

        if (values.Count == 0)
        {
            return Result.Fail<IList<string>>(Resources.NoDataAvailable);
        }

        if (values.Count > listConfig.NumberOfItems + listConfig.NumberOfItemsSecond)
        {
            return Result.Fail<IList<string>>(Resources.ParamOutOfBounds);
        }

        return Result.Ok(values);
    }
}
