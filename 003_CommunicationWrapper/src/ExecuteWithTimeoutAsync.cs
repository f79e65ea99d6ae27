/*
 * Runs an async function under a deadline. Each overload makes its own CancellationTokenSource and
 * arms a one-shot Timer that cancels it after timeout milliseconds. It also links the caller's
 * token to that source and hands only the inner token to the function. The four overloads differ
 * only in whether the function takes a state argument and whether it returns a value; their setup
 * and teardown are the same. Expiry works only through the token, so a function that never
 * observes it runs to completion however long it takes. A timeout surfaces as whatever the
 * function throws when cancelled, not as a distinct result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CommunicationWrapper
{
    public static class ExecuteWithTimeoutAsync
    {
        public static async Task ExecuteAsync(Func<CancellationToken, Task> function, int timeout, CancellationToken cancellationToken)
        {
            var ctr = default(CancellationTokenRegistration);
            CancellationTokenSource cts = null;
            Timer timer = null;

            try
            {
                cts = new CancellationTokenSource();
                // A period of Timeout.Infinite makes the timer fire once. A timeout of
                // Timeout.Infinite (-1) never fires, 0 cancels almost at once, and any other
                // negative value makes the Timer constructor throw before the function runs. The
                // callback swallows ObjectDisposedException because it can race the finally block.
                timer = new Timer(
                    x => { try { ((CancellationTokenSource)x).Cancel(); } catch (ObjectDisposedException) { } },
                    cts,
                    timeout,
                    Timeout.Infinite);

                // A token such as CancellationToken.None cannot be cancelled, so registration is
                // skipped and ctr stays default.
                if (cancellationToken.CanBeCanceled)
                    ctr = cancellationToken.Register(x => ((CancellationTokenSource)x).Cancel(), cts);

                // The function sees only cts.Token, so either the timer or the caller's token can
                // stop it. Its exceptions, cancellation included, pass straight out after cleanup.
                await function(cts.Token).ConfigureAwait(false);
            }
            finally
            {
                // Disposing a default registration is a no-op, so this is fine when no Register
                // happened. The order matters: unhook the caller's token and stop the timer before
                // disposing cts. A timer callback already running may still reach a disposed source,
                // so it ignores that case.
                ctr.Dispose();
                timer?.Dispose();
                cts?.Dispose();
            }
        }

        /// <summary>
        /// Same steps as the stateless overload; state is handed to the function unchanged.
        /// </summary>
        public static async Task ExecuteAsync<TState>(Func<TState, CancellationToken, Task> function, TState state, int timeout, CancellationToken cancellationToken)
        {
            var ctr = default(CancellationTokenRegistration);
            CancellationTokenSource cts = null;
            Timer timer = null;

            try
            {
                cts = new CancellationTokenSource();
                timer = new Timer(
                    x => { try { ((CancellationTokenSource)x).Cancel(); } catch (ObjectDisposedException) { } },
                    cts,
                    timeout,
                    Timeout.Infinite);

                if (cancellationToken.CanBeCanceled)
                    ctr = cancellationToken.Register(x => ((CancellationTokenSource)x).Cancel(), cts);

                await function(state, cts.Token).ConfigureAwait(false);
            }
            finally
            {
                ctr.Dispose();
                timer?.Dispose();
                cts?.Dispose();
            }
        }

        /// <summary>
        /// Returns the function's value; once the token fires, what comes back depends entirely on
        /// how the function reacts to cancellation.
        /// </summary>
        public static async Task<T> ExecuteAsync<T>(Func<CancellationToken, Task<T>> function, int timeout, CancellationToken cancellationToken)
        {
            var ctr = default(CancellationTokenRegistration);
            CancellationTokenSource cts = null;
            Timer timer = null;

            try
            {
                cts = new CancellationTokenSource();
                timer = new Timer(
                    x => { try { ((CancellationTokenSource)x).Cancel(); } catch (ObjectDisposedException) { } },
                    cts,
                    timeout,
                    Timeout.Infinite);

                if (cancellationToken.CanBeCanceled)
                    ctr = cancellationToken.Register(x => ((CancellationTokenSource)x).Cancel(), cts);

                return await function(cts.Token).ConfigureAwait(false);
            }
            finally
            {
                ctr.Dispose();
                timer?.Dispose();
                cts?.Dispose();
            }
        }

        public static async Task<T> ExecuteAsync<T, TState>(Func<TState, CancellationToken, Task<T>> function, TState state, int timeout, CancellationToken cancellationToken)
        {
            var ctr = default(CancellationTokenRegistration);
            CancellationTokenSource cts = null;
            Timer timer = null;

            try
            {
                cts = new CancellationTokenSource();
                timer = new Timer(
                    x => { try { ((CancellationTokenSource)x).Cancel(); } catch (ObjectDisposedException) { } },
                    cts,
                    timeout,
                    Timeout.Infinite);

                if (cancellationToken.CanBeCanceled)
                    ctr = cancellationToken.Register(x => ((CancellationTokenSource)x).Cancel(), cts);

                return await function(state, cts.Token).ConfigureAwait(false);
            }
            finally
            {
                ctr.Dispose();
                timer?.Dispose();
                cts?.Dispose();
            }
        }
    }
}
