/*
 * Loads configuration either from a default source or from a given source type and optional path,
 * and lists the available experimental external configurations asynchronously. The returned list
 * is annotated as never null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Configurator.Core.Communication;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Extensions;
using Microsoft.Extensions.DependencyInjection;
using NLog;

namespace Configurator.Core
{
    public interface IConfigurationLoader
    {
        void Load();

        void Load(ConfigurationSourceType sourceType, string? pathToSource = null);

        [return: NotNull]
        Task<List<ExternalConfigurationInfo>> GetAvailableExperimentalConfigurationsAsync();
    }
}
