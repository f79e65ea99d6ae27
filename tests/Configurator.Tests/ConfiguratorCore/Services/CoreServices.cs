using Configurator.Data;
using ConfiguratorReact;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Configurator.Tests.ConfiguratorCore.Services;

/// <summary>
/// The services as the program registers them (its Startup, with AddCoreServices), with settings
/// kept in a folder of the test's own.
/// </summary>
internal sealed class CoreServices(string applicationDirectory, Dictionary<string, string> settings) : WebApplicationFactory<Startup>, IServiceProvider
{
    public static CoreServices Build(string applicationDirectory, Dictionary<string, string> settings = null) =>
        new(applicationDirectory, settings ?? []);

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.ConfigureAppConfiguration(configuration =>
            configuration.AddInMemoryCollection(new Dictionary<string, string>(settings) { ["ApplicationDirectory"] = applicationDirectory }));

    public object GetService(Type serviceType) => Services.GetService(serviceType);

    /// <summary>
    /// A request's scope, as the host opens one, for a session of its own.
    /// </summary>
    public IServiceScope Session(Guid sessionId)
    {
        var scope = Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IDataService>().SetSessionId(sessionId);
        return scope;
    }
}
