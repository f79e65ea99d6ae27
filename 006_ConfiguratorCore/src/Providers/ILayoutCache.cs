/*
 * Asynchronous cache mapping ConfigurationOptions keys to Layout objects; adding returns a bool so
 * callers can tell whether the layout was stored.
 */
#region Using Directives

using Configurator.Core.Models;
using Configurator.Shared.Models.LayoutModel;
using System.Collections.Concurrent;
using System.Threading.Tasks;

#endregion

namespace Configurator.Core.Providers;

public interface ILayoutCache
{
    public Task<Layout> TryGetLayoutAsync(ConfigurationOptions key);

    public Task<bool> AddLayoutAsync(ConfigurationOptions key, Layout layout);
}
