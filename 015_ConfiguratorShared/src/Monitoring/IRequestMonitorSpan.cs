/*
 * A disposable span that can itself start further spans through StartSpan.
 */
using System;

namespace Configurator.Shared.Monitoring
{
    public interface IRequestMonitorSpan : IDisposable, IRequestMonitorSpanStarter
    {
        void Complete();

        TResult CompleteWith<TResult>(TResult result);
    }
}
