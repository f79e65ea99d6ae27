using System.Threading;
using Microsoft.AspNetCore.Builder;

namespace ConfiguratorReact.Middleware;

/// <summary>
/// A middleware pipeline that adds the request localization to the request pipeline.
/// </summary>
public class RequestLocalizationPipeline
{
	/// <summary>
	/// Amount of times the Configure method was called.
	/// </summary>
	private static int TimesCalledCounter = 0;

	/// <summary>
	/// Written with Interlocked, so the count stays exact if pipelines are configured concurrently.
	/// </summary>
	public static int TimesCalled => TimesCalledCounter;

	public void Configure(IApplicationBuilder app, RequestLocalizationOptions options)
	{
		Interlocked.Increment(ref TimesCalledCounter);
		app.UseRequestLocalization(options);
	}
}
