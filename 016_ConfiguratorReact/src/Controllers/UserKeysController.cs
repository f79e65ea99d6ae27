using Configurator.Core.Helpers;
using Configurator.Core.Services;
using Configurator.Shared.Models;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers
{
    /// <summary>
    /// Keys are available only when DesktopApplication is enabled, and messages go through the
    /// localization filter like the other {lang} routes.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/{lang}/userkeys")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    [FeatureGate(nameof(Configurator.Shared.Constants.FeatureFlags.DesktopApplication))]
    public class UserKeysController : ControllerBase
    {
        private readonly UserKeysService _userKeysService;

        public UserKeysController(UserKeysService userKeysService)
        {
            _userKeysService = userKeysService;
        }

        /// <summary>
        /// Returns all registered keys of current user
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(IList<UserKey>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult GetAllKeys()
        {
            var result = _userKeysService.GetAllKeys();

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Returns key definition by id if exists, otherwise returns error
        /// </summary>
        [HttpGet("{id}")]
        [ProducesResponseType(200, Type = typeof(UserKey))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult GetKey(int id)
        {
            // The id is not range-checked here, unlike the configuration ids in SearchController.
            // The service's result decides the response for unknown or non-positive ids.
            var result = _userKeysService.GetKey(id);

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Parses string key into user key if possible, otherwise returns error
        /// </summary>
        [HttpPost("parse")]
        [ProducesResponseType(200, Type = typeof(UserKey))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult ParseKey([FromBody] string keyString)
        {
            // Parsing goes through a static helper and not the service, so this only checks the
            // string and never reads or stores the user's keys.
            var result = UserKeysHelper.ParseKey(keyString);

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Registers a new key for current user. If key already exists for current user, returns error
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(UserKey))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult AddKey(UserKey key)
        {
            // The key is handed straight to the service. Whether it is rejected or accepted is
            // decided there and mapped by ToActionResult.
            var result = _userKeysService.AddKey(key);

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Deletes a key by Id
        /// </summary>
        [HttpDelete("{id}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult DeleteKey(int id)
        {
            // As with GetKey, the outcome for an id that is not present comes from the service's
            // result.
            var result = _userKeysService.DeleteKey(id);

            return this.ToActionResult(result);
        }
    }
}
