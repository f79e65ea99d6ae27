/*
 * Handles unhandled exceptions for the ASP.NET Core exception handling middleware, turning each
 * one into a problem details JSON response and reporting it as handled. Cancellations become a 408
 * logged at info level. Any other exception becomes a 500 logged with its stack at error level.
 * The title is localized per controller and action when routed, and otherwise a generic resource
 * title is used. The detail is always a generic localized message, never the exception text.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Configurator.StaticResources;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NLog;

namespace ConfiguratorReact.Middleware;

public class CustomExceptionHandler : IExceptionHandler
{
	private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

	public async ValueTask<bool> TryHandleAsync(HttpContext httpContext, Exception exception, CancellationToken cancellationToken)
	{
		var httpRequest = httpContext.Request;
		string title = null;
		// When a controller and action were routed, the title comes from the
		// "ErrorTitle_{controller}_{action}" resource. Otherwise the generic title below is used.
		// The exception handler middleware clears the request's route values before it calls this
		// handler; the failed request's are kept in its feature.
		var routeValues = httpContext.Features.Get<IExceptionHandlerFeature>()?.RouteValues ?? httpRequest.RouteValues;
		if (routeValues.TryGetValue("controller", out var controllerName)
			&& routeValues.TryGetValue("action", out var actionName))
		{
			title = LocalizeByKey($"ErrorTitle_{controllerName}_{actionName}");
		}
		var routeData = FormatRequestUri(httpRequest);
		ProblemDetails problemDetails;

		// TaskCanceledException derives from OperationCanceledException, so it also takes this 408
		// branch.
		if (exception is OperationCanceledException)
		{
			Logger.Info($"Request for {routeData} was cancelled");
			problemDetails = new ProblemDetails
			{
				Instance = routeData,
				Status = 408, /*Request Timeout status code*/
				Title = title ?? Resources.ErrorTitle_RequestTimeout,
				Detail = Resources.Error_RequestTimeout
			};
		}
		else
		{
			Logger.Error(exception, $"Exception in {routeData}");
			problemDetails = new ProblemDetails
			{
				Instance = routeData,
				Status = 500, /*Internal Server Error status code*/
				Title = title ?? Resources.ErrorTitle_InternalServerError,
				Detail = Resources.Error_InternalServerError
			};
		}

		await WriteToResponseAsync(httpContext, problemDetails);
		// Returning true marks the exception as handled, so no further handler or default response
		// runs.
		return true;
	}

	/// <summary>
	/// Unlike GetLocalizedActionTitle, an empty resource also counts as missing here. The key
	/// itself, such as "ErrorTitle_Devices_Scan", then becomes the title.
	/// </summary>
	private static string LocalizeByKey(string resourceKey)
	{
		var value = Resources.ResourceManager.GetString(resourceKey);
		if (!string.IsNullOrEmpty(value))
		{
			return value;
		}

		Logger.Error($"Localization resource key `{resourceKey}` not found");
		return resourceKey;
	}

	private static async Task WriteToResponseAsync(HttpContext httpContext, ProblemDetails problemDetails)
	{
		var json = ToJson(problemDetails);
		// Status is always set by the branches above; the 500 fallback only covers a null.
		httpContext.Response.StatusCode = problemDetails.Status ?? StatusCodes.Status500InternalServerError;
		httpContext.Response.ContentType = "application/problem+json";
		await httpContext.Response.WriteAsync(json);
	}

	/// <summary>
	/// A serialization failure is logged and an empty body is written, while the status and content
	/// type are still set.
	/// </summary>
	private static string ToJson(ProblemDetails problemDetails)
	{
		try
		{
			return JsonSerializer.Serialize(problemDetails);
		}
		catch (Exception e)
		{
			Logger.Error(e, "An exception has occurred while serializing error to JSON");
		}
		return string.Empty;
	}

	private static string FormatRequestUri(HttpRequest request)
	{
		return $"{request.Method} {request.Path}{request.QueryString}";
	}
}
