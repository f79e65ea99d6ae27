/*
 * Turns backend results and error details into ASP.NET Core HTTP responses. Successes become 200
 * OK, and failures become problem details with a status code, a title and a detail string. Every
 * problem overload ends in the private Problem method, which logs a warning and sets the instance
 * to the request's method, path and query. All titles except those from
 * ProblemUnauthorizedOriginal pass through GetLocalizedActionTitle. There a resource keyed by the
 * route's controller and action takes precedence, and the caller's title or the per-status default
 * is used only when that resource is missing. Object details are first serialized to a JSON string
 * with the shared web serializer options.
 */
using System.Net;
using System.Text.Json;
using Configurator.Shared.JsonSerialization;
using Configurator.Shared.Results;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Microsoft.AspNetCore.Mvc;
using NLog;

namespace ConfiguratorReact.ExtensionMethods
{
	public static class ControllerExtensionsMethods
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		private const string BadRequestTitle = "Bad Request";
		private const string NotFoundTitle = "Not Found";
		private const string UnauthorizedTitle = "Unauthorized";
		private const string ConflictTitle = "Conflict";
		private const string ServiceUnavailableTitle = "Service Unavailable";

		/// <summary>
		/// On error, the error's paragraphs are joined with single spaces into the detail, so
		/// ["Port busy.", "Retry."] becomes "Port busy. Retry.". On success the whole BackendResult
		/// wrapper, not just its value, is the 200 body.
		/// </summary>
		public static IActionResult ToActionResult<T>(this ControllerBase controller, BackendResult<T> backendResult)
		{
			if (backendResult.IsError)
			{
				return ProblemBadRequest(controller, string.Join(' ', backendResult.Error.Paragraphs), backendResult.Error.Title);
			}

			return controller.Ok(backendResult);
		}

		/// <summary>
		/// Success returns only Value as the body. A failure maps Error and ErrorTitle to a 400
		/// problem.
		/// </summary>
		public static IActionResult ToActionResult<T>(this ControllerBase controller, Result<T> result)
		{
			if (!result.IsFailure)
			{
				return controller.Ok(result.Value);
			}
			return controller.ProblemBadRequest(result.Error, result.ErrorTitle);
		}

		/// <summary>
		/// Success yields a 200 with no body.
		/// </summary>
		public static IActionResult ToActionResult(this ControllerBase controller, Result result)
		{
			if (!result.IsFailure)
			{
				return controller.Ok();
			}
			return controller.ProblemBadRequest(result.Error, result.ErrorTitle);
		}

		public static ObjectResult ProblemBadRequest(this ControllerBase controller, string detail)
		{
			return ProblemBadRequest(controller, detail, null);
		}

		/// <summary>
		/// The object is serialized to JSON text, so the client receives a JSON string inside the
		/// problem's detail field.
		/// </summary>
		public static ObjectResult ProblemBadRequest(this ControllerBase controller, object detail)
		{
			var serializedDetail = JsonSerializer.Serialize(detail, SerializerOptions.WebSerializerOptions);
			return ProblemBadRequest(controller, serializedDetail, null);
		}

		public static ObjectResult ProblemBadRequestJson(this ControllerBase controller, object detail, string title)
		{
			var serializedDetail = JsonSerializer.Serialize(detail, SerializerOptions.WebSerializerOptions);
			return ProblemBadRequest(controller, serializedDetail, title);
		}

		/// <summary>
		/// A null title falls back to "Bad Request", but only as the fallback for
		/// GetLocalizedActionTitle. A resource found for the current controller and action replaces
		/// even an explicit title.
		/// </summary>
		public static ObjectResult ProblemBadRequest(this ControllerBase controller, string detail, string title)
		{
			return Problem(
				controller: controller,
				statusCode: HttpStatusCode.BadRequest,
				detail: detail,
				title: GetLocalizedActionTitle(controller, title ?? BadRequestTitle)
			);
		}

		public static ObjectResult ProblemNotFound(this ControllerBase controller, string detail)
		{
			return ProblemNotFound(controller, detail, null);
		}

		public static ObjectResult ProblemNotFound(this ControllerBase controller, object detail)
		{
			var serializedDetail = JsonSerializer.Serialize(detail, SerializerOptions.WebSerializerOptions);
			return ProblemNotFound(controller, serializedDetail, null);
		}

		public static ObjectResult ProblemNotFound(this ControllerBase controller, string detail, string title)
		{
			return Problem(
				controller: controller,
				statusCode: HttpStatusCode.NotFound,
				detail: detail,
				title: GetLocalizedActionTitle(controller, title ?? NotFoundTitle)
			);
		}

		public static ObjectResult ProblemUnauthorized(this ControllerBase controller, string detail)
		{
			return ProblemUnauthorized(controller, detail, null);
		}

		/// <summary>
		/// Unlike the other unauthorized overloads, the title is used as given with no resource
		/// lookup. A null title becomes "Unauthorized".
		/// </summary>
		public static ObjectResult ProblemUnauthorizedOriginal(this ControllerBase controller, object detail, string title)
		{
			var serializedDetail = JsonSerializer.Serialize(detail, SerializerOptions.WebSerializerOptions);
			return Problem(
				controller: controller,
				statusCode: HttpStatusCode.Unauthorized,
				detail: serializedDetail,
				title: title ?? UnauthorizedTitle
			);
		}

		public static ObjectResult ProblemUnauthorized(this ControllerBase controller, object detail)
		{
			var serializedDetail = JsonSerializer.Serialize(detail, SerializerOptions.WebSerializerOptions);
			return ProblemUnauthorized(controller, serializedDetail, null);
		}

		public static ObjectResult ProblemUnauthorized(this ControllerBase controller, string detail, string title)
		{
			return Problem(
				controller: controller,
				statusCode: HttpStatusCode.Unauthorized,
				detail: detail,
				title: GetLocalizedActionTitle(controller, title ?? UnauthorizedTitle)
			);
		}

		public static ObjectResult ProblemConflict(this ControllerBase controller, string detail, string title = null)
		{
			return Problem(
				controller: controller,
				statusCode: HttpStatusCode.Conflict,
				detail: detail,
				title: GetLocalizedActionTitle(controller, title ?? ConflictTitle)
			);
		}

		public static ObjectResult ProblemServiceUnavailable(this ControllerBase controller, string detail)
		{
			return ProblemServiceUnavailable(controller, detail, null);
		}

		public static ObjectResult ProblemServiceUnavailable(this ControllerBase controller, string detail, string title)
		{
			return Problem(
				controller: controller,
				statusCode: HttpStatusCode.ServiceUnavailable,
				detail: detail,
				title: GetLocalizedActionTitle(controller, title ?? ServiceUnavailableTitle)
			);
		}

		/// <summary>
		/// Reads controller.HttpContext, so it must run within a request. The instance and log text
		/// look like "GET /api/devices?id=3".
		/// </summary>
		private static ObjectResult Problem(ControllerBase controller, HttpStatusCode statusCode, string detail, string title)
		{
			var httpRequest = controller.HttpContext.Request;
			var httpRequestMessage = $"{httpRequest.Method} {httpRequest.Path}{httpRequest.QueryString}";
			Logger.Warn($"{httpRequest.Method} {httpRequest.Path}{httpRequest.QueryString} returned {statusCode}: title=`{title}`, detail=`{detail}`");
			return controller.Problem(detail: detail, instance: httpRequestMessage, statusCode: (int)statusCode, title: title);
		}

		/// <summary>
		/// Resolves the key from route values. For example, controller "Devices" and action "Scan"
		/// give "ErrorTitle_Devices_Scan". A resource hit is returned whatever title was passed. On
		/// a miss, an error is logged and the title is returned, or the key itself if the title is
		/// null.
		/// </summary>
		public static string GetLocalizedActionTitle(this ControllerBase controller, string title = null)
		{
			// A missing route value reads as null and leaves its segment empty in the key.
			var key = $"ErrorTitle_{controller.Request.RouteValues["controller"]}_{controller.Request.RouteValues["action"]}";

			var value = Resources.ResourceManager.GetString(key);
			if (value != null)
			{
				return value;
			}

			var httpRequest = controller.HttpContext.Request;
			var targetTitle = title ?? key;
			Logger.Error($"LocalizationResource not found by key `{key}` for request: {httpRequest.Method} {httpRequest.Path}{httpRequest.QueryString}, showing title: `{targetTitle}`");
			return targetTitle;
		}
	}
}
