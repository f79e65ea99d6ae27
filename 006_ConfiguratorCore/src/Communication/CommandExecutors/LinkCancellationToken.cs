/*
 * Keeps one shared cancellation source. Get returns a new source linked to the caller's tokens and
 * the shared one, and replaces a shared source that was already cancelled. Cancel cancels every
 * linked source handed out since.
 */
using System.Linq;

namespace Configurator.Core.Communication.CommandExecutors;

internal class LinkCancellationToken
{
    private CancellationTokenSource _cancellationTokenSource;

    public CancellationTokenSource Get(params CancellationToken[] cancellationTokens)
    {
        if (_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
            _cancellationTokenSource = new CancellationTokenSource();

        return CancellationTokenSource.CreateLinkedTokenSource(cancellationTokens.Concat(new[] { _cancellationTokenSource.Token }).ToArray());
    }

    public void Cancel()
    {
        _cancellationTokenSource?.Cancel();
    }
}
