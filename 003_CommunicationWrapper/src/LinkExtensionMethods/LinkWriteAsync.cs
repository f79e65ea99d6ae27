/*
 * Writes bytes to a link through its FmbWriteAsync method, with overloads taking a whole array, a
 * range or a segment. The int-timeout overload wraps the write in a deadline and turns timeout,
 * cancellation and failures into false instead of an exception.
 */
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkWriteAsync
    {
        /// <summary>
        /// The array's full length is written, starting at index 0, bounded only by the token.
        /// </summary>
        public static Task<bool> WriteAsync(this ILink link, byte[] array, CancellationToken cancellationToken)
        {
            return link.FmbWriteAsync(array, 0, array.Length, cancellationToken);
        }

        public static Task<bool> WriteAsync(this ILink link, ArraySegment<byte> arraySegment,
            CancellationToken cancellationToken)
        {
            return link.FmbWriteAsync(arraySegment.Array, arraySegment.Offset, arraySegment.Count, cancellationToken);
        }

        public static Task<bool> WriteAsync(this ILink link, byte[] array, TimeSpan timeout,
            CancellationToken cancellationToken)
        {
            return link.FmbWriteAsync(array, 0, array.Length, cancellationToken);
        }

        public static Task<bool> WriteAsync(this ILink link, byte[] array, int offset, int count,
            TimeSpan timeout, CancellationToken cancellationToken)
        {
            return link.FmbWriteAsync(array, offset, count, cancellationToken);
        }

        public static Task<bool> WriteAsync(this ILink link, ArraySegment<byte> arraySegment,
            TimeSpan timeout, CancellationToken cancellationToken)
        {
            return link.FmbWriteAsync(arraySegment.Array, arraySegment.Offset, arraySegment.Count, cancellationToken);
        }

        /// <summary>
        /// The timeout is in milliseconds; a positive value limits the write of the whole array.
        /// </summary>
        public static Task<bool> WriteAsync(this ILink link, byte[] array, int timeout,
            CancellationToken cancellationToken = default)
        {
            return WriteAsync(link, array, 0, array.Length, timeout, cancellationToken);
        }

        public static async Task<bool> WriteAsync(this ILink link, byte[] array, int offset, int count,
            int timeout, CancellationToken cancellationToken = default)
        {
            CancellationTokenSource? timeoutCancellationTokenSource = null;
            CancellationTokenSource? cancellationTokenSource = null;

            try
            {
                // Zero or a negative value, including Timeout.Infinite, writes without a deadline.
                // A positive value is linked with the caller's token when that token can be
                // cancelled; otherwise the timeout source is used alone and both variables refer
                // to it.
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

                return await link.FmbWriteAsync(array, offset, count, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // A write stopped by the deadline or by the caller returns false, as does any
                // other exception below.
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
