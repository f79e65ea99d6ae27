/*
 * Exposes two authorized, language-prefixed GET endpoints that search within a configuration, one
 * for options and one for avl ids. Both check the configuration id first, then pass the id and the
 * term to the injected SearchService and turn its result into the response through ToActionResult.
 */
using Asp.Versioning;
using Configurator.Core.Services;
using Configurator.Shared.Models.Search;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Configurator.StaticResources;

namespace ConfiguratorReact.Controllers
{
    [Authorize]
    [ApiController]
    [Route("api/{lang}/search")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    public class SearchController : ControllerBase
    {
        private readonly SearchService _searchService;

        public SearchController(SearchService searchService)
        {
            _searchService = searchService;
        }

        /// <summary>
        /// Search for an option in hardware
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="searchTerm"></param>
        /// <returns></returns>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<SearchResult>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Search(int configurationId, string searchTerm)
        {
            // A missing configurationId query value binds to 0, so it is rejected here along with
            // negative ids. For example, configurationId=-3 returns a 400 whose message is
            // formatted with -3.
            if (configurationId <= 0)
            {
                return this.ProblemBadRequest(string.Format(Resources.ConfigurationNotFoundFmt1, configurationId));
            }

            // The service result is not inspected here; whether it becomes a 200 or an error
            // response is left to ToActionResult.
            var result = await _searchService.Search(configurationId, searchTerm);

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Search for an avl
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="avlSearchTerm"></param>
        /// <returns></returns>
        [HttpGet("avlsearch")]
        [ProducesResponseType(200, Type = typeof(List<AvlSearchResult>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> AvlSearch(int configurationId, string avlSearchTerm)
        {
            // Same id guard as Search; avlSearchTerm is not checked before the service call and is
            // passed on as given, null included.
            if (configurationId <= 0)
            {
                return this.ProblemBadRequest(string.Format(Resources.ConfigurationNotFoundFmt1, configurationId));
            }

            var result = await _searchService.SearchAvlIds(configurationId, avlSearchTerm);

            return this.ToActionResult(result);
        }
    }
}
