/*
 * Runs two kinds of configuration search and wraps each outcome in a Result. The public methods
 * check the term, call a private raw search, and turn any exception into a logged failure that
 * carries the exception message. The component search asks the data service for matches,
 * translates them for the layout's device family, trims each description to its first sentence,
 * and sorts the results by menu, frame and component index. The AVL search scans the layout's
 * elements, matching digits against ids or text against translated names.
 */
using Configurator.Data;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.IoItems;
using Configurator.LayoutModels;
using Configurator.Shared.Models.Search;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using EnsureThat;
using Localization;
using NLog;
namespace Configurator.Core.Services;

public class SearchService
{
    private readonly IDataService _dataService;
    private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;
    public SearchService(IDataService dataService, IConfigurationTranslatorFactory configurationTranslatorFactory)
    {
        _configurationTranslatorFactory = EnsureArg6.IsNotNull(configurationTranslatorFactory, null, nameof(configurationTranslatorFactory));
        _dataService = EnsureArg6.IsNotNull(dataService, null, nameof(dataService));
    }

    public async Task<Result<List<SearchResult>>> Search(int configurationId, string? searchTerm)
    {
        // A null term counts as length 0, so null, "" and "ab" fail and "abc" goes on to the
        // search.
        if ((searchTerm?.Length ?? 0) < 3)
        {
            return Result.Fail<List<SearchResult>>(Resources.SearchTermTooShort, null);
        }

        try
        {
            var searchResult = await SearchRaw(configurationId, searchTerm!);

            return Result.Ok(searchResult);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"Error with input: configurationId={configurationId}, searchTerm=`{searchTerm}`");
            return Result.Fail<List<SearchResult>>(ex.Message, null);
        }
    }

    public async Task<Result<List<AvlSearchResult>>> SearchAvlIds(int configurationId, string? searchTerm)
    {
        var termLength = searchTerm?.Length ?? 0;
        // An all-digit term of any length is accepted, so "7" passes, while a term with any
        // non-digit needs at least 3 characters, so "ab" fails and "a7c" passes.
        if (termLength <= 0 || (!searchTerm!.All(char.IsDigit) && termLength < 3))
        {
            return Result.Fail<List<AvlSearchResult>>(Resources.SearchTermTooShort, null);
        }

        try
        {
            var searchResult = await SearchAvlIdsRaw(configurationId, searchTerm);

            return Result.Ok(searchResult);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, $"Error with input: configurationId={configurationId}, searchTerm=`{searchTerm}`");
            return Result.Fail<List<AvlSearchResult>>(ex.Message, null);
        }
    }

    private async Task<List<SearchResult>> SearchRaw(int configurationId, string searchTerm)
    {
        var results = await _dataService.FindComponentsWithLocalizationAsync(searchTerm, configurationId);

        // Returning early skips loading the layout and translator when nothing matched.
        if (!results.Any())
            return [];

        var layout = await _dataService.GetLayoutAsync(configurationId);
        var configurationTranslator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

        foreach (var result in results)
        {
            result.Translate(configurationTranslator);
            // Keeps only the text before the first period and adds a period back, so "Sets speed.
            // Range 1-5." becomes "Sets speed."; a blank description falls back to the tooltip the
            // same way.
            if (!string.IsNullOrWhiteSpace(result.Description))
                result.Description = $"{result.Description.Split('.').First().Trim()}.";
            
            else if (!string.IsNullOrWhiteSpace(result.Tooltip))
                result.Description = $"{result.Tooltip.Split('.').First().Trim()}.";

            // The tooltip is cleared on every result after it has served as a fallback.
            result.Tooltip = null;
        }

        // Null menu or frame indexes sort before any numbered ones under the default nullable
        // comparer.
        return results
            .OrderBy(x => x.SearchPath.MenuItem?.Index)
            .ThenBy(x => x.SearchPath.Frame?.Index)
            .ThenBy(x => x.SearchPath.ComponentIndex)
            .ToList();
    }

    private async Task<List<AvlSearchResult>> SearchAvlIdsRaw(int configurationId, string searchTerm)
    {
        var layout = await _dataService.GetLayoutAsync(configurationId);
        if (layout is null)
            throw new InvalidOperationException($"Layout is null for {nameof(configurationId)}={configurationId}");

        // Elements with AvlId 0 are dropped, and for duplicate ids only the first element is kept.
        var avlElements = layout.FindAllElements<IWithAvlId>().Where(avlEl => avlEl.AvlId != 0).DistinctBy(avlEl => avlEl.AvlId);

        // A digit term too large for int, such as "99999999999", fails to parse and is searched as
        // a name instead.
        var isSearchForAvlId = int.TryParse(searchTerm, out _);
        IEnumerable<AvlSearchResult> result;
        if (isSearchForAvlId)
        {
            result = avlElements.Where(avlEl => MatchesAvlIdSearchFragment(avlEl, searchTerm)).Select(ToAvlSearchResult);
        }
        else
        {
            var configurationTranslator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
            // Translation changes the elements in place, so the name match below compares against
            // translated names.
            TranslateAvlElements(avlElements, configurationTranslator);

            var searchTermLowerCase = searchTerm.ToLowerInvariant();

            result = avlElements
                .Where(avlEl => MatchesAvlNameSearchFragment(avlEl, searchTermLowerCase))
                .Select(ToAvlSearchResult)
                .DistinctBy(avlEl => avlEl.AvlId);
        }

        return result.ToList();
    }

    private static void TranslateAvlElements(IEnumerable<IWithAvlId> avlElements, IConfigurationTranslator translator)
    {
        foreach (var avlEl in avlElements)
        {
            // Element types not listed here are left untranslated and are still matched by their
            // current name.
            switch (avlEl)
            {
                case IoItem ioItem:
                    ioItem.TranslateWithChildren(translator);
                    break;
                
                case Component component:
                    component.TranslateWithChildren(translator);
                    break;
                
                case Switchable switchable:
                    switchable.Translate(translator);
                    break;
            }
        }
    }
    
    /// <summary>
    /// Matches a substring of the decimal id, so "12" matches 312 and 1205.
    /// </summary>
    private static bool MatchesAvlIdSearchFragment(IWithAvlId avlEl, string avlIdFragment) => avlEl.AvlId.ToString().Contains(avlIdFragment);

    /// <summary>
    /// Case-insensitive prefix match, so "spe" matches "Speed" but not "Max speed"; a null name
    /// never matches.
    /// </summary>
    private static bool MatchesAvlNameSearchFragment(IWithAvlId avlEl, string nameFragmentLowerCase) => avlEl.Name?.ToLowerInvariant().StartsWith(nameFragmentLowerCase) ?? false;

    private static AvlSearchResult ToAvlSearchResult(IWithAvlId avlEl) => new() { AvlId = avlEl.AvlId, ParameterName = avlEl.Name };

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
}
