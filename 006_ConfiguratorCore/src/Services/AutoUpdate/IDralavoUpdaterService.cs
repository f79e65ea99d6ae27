/*
 * Groups the update steps: startup, a cancellable asynchronous check for a new update, starting
 * the download, asking whether one is available, reading its DralavoUpdateInfo and FEParagraph
 * release notes, then restart and install.
 */
#region Using Directives

using Configurator.Shared.Models.AutoUpdate;
using Configurator.Shared.Models.FELayout;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Configurator.Core.Services.AutoUpdate;

public interface IDralavoUpdaterService
{
    void Startup();

    Task CheckForNewUpdateAsync(CancellationToken ct);

    void StartDownloadingUpdate();

    bool IsUpdateAvailable();

    DralavoUpdateInfo GetDralavoUpdateInfo();

    void RestartAndInstall();

    IEnumerable<FEParagraph> GetReleaseNotes();
}
