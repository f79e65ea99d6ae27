/*
 * Waits until the link reports that data has arrived, optionally bounded by a timeout in
 * milliseconds. It reports false rather than throwing when the wait times out, is cancelled or
 * fails.
 */
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkWaitForArrivalAsync
    {
        public static Task<bool> WaitForArrivalAsync(this ILink link,
            CancellationToken cancellationToken = default)
        {
            return link.WaitForArrivalAsync(Timeout.Infinite, cancellationToken);
        }

        public static async Task<bool> WaitForArrivalAsync(this ILink link, int timeout,
            CancellationToken cancellationToken)
        {
            CancellationTokenSource? timeoutCancellationTokenSource = null;
            CancellationTokenSource? cancellationTokenSource = null;

            try
            {
                // Only a positive timeout adds a deadline. The deadline is linked to the caller's
                // token when that token can be cancelled; otherwise the timeout source is used
                // alone.
                if (timeout > 0)
                {
                    timeoutCancellationTokenSource = new CancellationTokenSource();
                    timeoutCancellationTokenSource.CancelAfter(timeout);
                    cancellationTokenSource = cancellationToken.CanBeCanceled
                        ? CancellationTokenSource.CreateLinkedTokenSource(timeoutCancellationTokenSource.Token,
                            cancellationToken)
                        : timeoutCancellationTokenSource;

                    cancellationToken = cancellationTokenSource.Token;
                }

                return await link.WaitForArrivalAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Timeout and caller cancellation both end up here, and the false result cannot
                // tell them apart.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                cancellationTokenSource?.Dispose();
                timeoutCancellationTokenSource?.Dispose();
            }
        }
    }
}
