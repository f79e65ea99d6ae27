/*
 * One cancellable asynchronous check of whether the required drivers are installed.
 */
#region Using Directives

using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Configurator.Core.Services.RequiredDrivers;

public interface IRequiredDriversCheckService
{
    Task CheckRequiredDriversInstalledAsync(CancellationToken ct);
}
