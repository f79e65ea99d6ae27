/*
 * Wraps the link's offset/count read in convenience overloads and an optional timeout. The timeout
 * overload turns a positive millisecond value into a cancellation deadline combined with the
 * caller's token. It reports -1 instead of throwing when the read is cancelled or fails, so
 * callers test for a negative count.
 */
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkReadAsync
    {
        public static Task<int> ReadAsync(this ILink link, byte[] array, CancellationToken cancellationToken)
        {
            return link.ReadAsync(array, 0, array.Length, cancellationToken);
        }

        public static Task<int> ReadAsync(this ILink link, ArraySegment<byte> arraySegment,
            CancellationToken cancellationToken)
        {
            return link.ReadAsync(arraySegment.Array, arraySegment.Offset, arraySegment.Count, cancellationToken);
        }

        /// <summary>
        /// The default timeout of Timeout.Infinite (-1) means no deadline; the read is then bounded
        /// only by the token.
        /// </summary>
        public static Task<int> ReadAsync(this ILink link, byte[] array, int timeout = Timeout.Infinite,
            CancellationToken cancellationToken = default)
        {
            return link.ReadAsync(array, 0, array.Length, timeout, cancellationToken);
        }

        public static async Task<int> ReadAsync(this ILink link, byte[] array, int offset, int count,
            int timeout, CancellationToken cancellationToken = default)
        {
            CancellationTokenSource? timeoutCancellationTokenSource = null;
            CancellationTokenSource? cancellationTokenSource = null;
            try
            {
                // Zero or any negative timeout, including Timeout.Infinite, skips the deadline
                // entirely.
                if (timeout > 0)
                {
                    timeoutCancellationTokenSource = new CancellationTokenSource();
                    timeoutCancellationTokenSource.CancelAfter(timeout);
                    // When the caller's token can never be cancelled, no linked source is needed
                    // and the timeout source is used directly. Both variables then refer to one
                    // object, and its second Dispose has no further effect.
                    cancellationTokenSource = cancellationToken.CanBeCanceled
                        ? CancellationTokenSource.CreateLinkedTokenSource(timeoutCancellationTokenSource.Token,
                            cancellationToken)
                        : timeoutCancellationTokenSource;

                    cancellationToken = cancellationTokenSource.Token;
                }

                return await link.ReadAsync(array, offset, count, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return -1;
            }
            catch (Exception)
            {
                // Any other failure from the link is folded into the same -1 result.
                return -1;
            }
            finally
            {
                cancellationTokenSource?.Dispose();
                timeoutCancellationTokenSource?.Dispose();
            }
        }
    }
}
