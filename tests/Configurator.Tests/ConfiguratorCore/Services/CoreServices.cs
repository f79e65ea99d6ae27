using Configurator.Core;
using Configurator.Data;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;

namespace Configurator.Tests.ConfiguratorCore.Services;

/// <summary>
/// The services as AddCoreServices registers them, with settings kept in a folder of the test's own.
/// </summary>
internal static class CoreServices
{
    public static ServiceProvider Build(string applicationDirectory) =>
        new ServiceCollection()
            .AddOptions()
            .AddBasicConfiguration(true, false, Configurator.Shared.Configuration.DralavoEnvironment.Production)
            .AddCoreServices(new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["ApplicationDirectory"] = applicationDirectory })
                .Build(), new TestHostEnvironment())
            .BuildServiceProvider();

    /// <summary>
    /// A request's scope, as the host opens one, for a session of its own.
    /// </summary>
    public static IServiceScope Session(this ServiceProvider provider, Guid sessionId)
    {
        var scope = provider.CreateScope();
        scope.ServiceProvider.GetRequiredService<IDataService>().SetSessionId(sessionId);
        return scope;
    }

    private sealed class TestHostEnvironment : IHostEnvironment
    {
        public string EnvironmentName { get; set; } = Environments.Production;
        public string ApplicationName { get; set; } = "Configurator.Tests";
        public string ContentRootPath { get; set; } = AppContext.BaseDirectory;
        public IFileProvider ContentRootFileProvider { get; set; } = new NullFileProvider();
    }
}
