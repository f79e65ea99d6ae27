/*
 * Watches data arriving on a link until a given byte sequence appears anywhere in it, returning
 * true when found and false on timeout or cancellation. The public overloads take the pattern as
 * an array, an offset/count range or a segment, with or without a timeout, and all go to
 * WaitForAsyncImpl. That method arms a timer and a token registration that complete a shared
 * TaskCompletionSource with false. It then runs ReceiveDataAsync, which completes the same source
 * with true once the pattern is seen.
 */
using Communication.Base;
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkWaitForAsync
    {
        private static async Task<bool> WaitForAsyncImpl(ILink link, byte[] array, int offset, int count,
            TimeSpan timeout, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<bool>();
            Timer? timer = null;
            var registration = new CancellationTokenRegistration();
            try
            {
                // Only a positive timeout starts the one-shot timer. The InfiniteTicks value used
                // by the untimed overloads is negative, so it skips the timer.
                if (timeout > TimeSpan.Zero)
                {
                    timer = new Timer(x => ((TaskCompletionSource<bool>) x!).TrySetResult(false), completion,
                        timeout, Timeout.InfiniteTimeSpan);
                }

                if (cancellationToken.CanBeCanceled)
                {
                    registration = cancellationToken.Register(x => ((TaskCompletionSource<bool>) x!).TrySetResult(false), completion);
                }

                // Any exception from reading is stored on the source, so it is rethrown by the
                // await that follows. The timeout also cancels the read.
                using var readSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                if (timeout > TimeSpan.Zero) readSource.CancelAfter(timeout);
                await ReceiveDataAsync(completion, link, array, offset, count, readSource.Token);
                // The first completion wins. If the timer or the registration set false before the
                // reader reached the pattern, false is returned.
                return await completion.Task.ConfigureAwait(false);
            }
            finally
            {
                registration.Dispose();
                timer?.Dispose();
            }
        }

        private static async Task ReceiveDataAsync(TaskCompletionSource<bool> completion, ILink link, byte[] array,
            int offset, int count, CancellationToken cancellationToken)
        {
            try
            {
                var buffer = new byte[1024];
                var read = 0;
                var remaining = buffer.Length;

                while (!cancellationToken.IsCancellationRequested)
                {
                    // Each read appends at index read, so the buffer holds every byte received
                    // since the wait began.
                    var result = await link.ReadAsync(buffer, read, remaining, cancellationToken).ConfigureAwait(false);
                    read += result;
                    remaining -= result;

                    // The search starts only once at least count bytes are present. It scans all
                    // received data each time, so a pattern split across reads is still found; a
                    // non-negative index from Helpers.IndexOf counts as a hit.
                    if (read >= count && Helpers.IndexOf(buffer, 0, read, array, offset, count) >= 0)
                    {
                        completion.TrySetResult(true);
                        break;
                    }

                    if (remaining != 0)
                    {
                        continue;
                    }

                    // A full buffer is doubled and received data is never discarded. For example,
                    // 2048 bytes read grow the buffer to 4096, with 2048 bytes free.
                    Array.Resize(ref buffer, buffer.Length * 2);
                    remaining = buffer.Length - read;
                }
            }
            catch (OperationCanceledException)
            {
                completion.TrySetResult(false);
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
            finally
            {
                // This sets false when the loop ends by cancellation without an exception; after
                // an earlier result it does nothing.
                completion.TrySetResult(false);
            }
        }

        /// <summary>
        /// This is -1 millisecond expressed in ticks (-10,000), the same length as
        /// Timeout.InfiniteTimeSpan.
        /// </summary>
        private const long InfiniteTicks = -1L * TimeSpan.TicksPerMillisecond;

        public static Task<bool> WaitForAsync(this ILink link, byte[] array,
            CancellationToken cancellationToken)
        {
            return WaitForAsyncImpl(link, array, 0, array.Length, new TimeSpan(InfiniteTicks), cancellationToken);
        }

        public static Task<bool> WaitForAsync(this ILink link, byte[] array, int offset, int count,
            CancellationToken cancellationToken)
        {
            return WaitForAsyncImpl(link, array, offset, count, new TimeSpan(InfiniteTicks), cancellationToken);
        }

        public static Task<bool> WaitForAsync(this ILink link, ArraySegment<byte> arraySegment,
            CancellationToken cancellationToken)
        {
            return WaitForAsyncImpl(link, arraySegment.Array, arraySegment.Offset, arraySegment.Count,
                new TimeSpan(InfiniteTicks), cancellationToken);
        }

        public static Task<bool> WaitForAsync(this ILink link, byte[] array,
            TimeSpan timeout,
            CancellationToken cancellationToken)
        {
            return WaitForAsyncImpl(link, array, 0, array.Length, timeout, cancellationToken);
        }

        public static Task<bool> WaitForAsync(this ILink link, byte[] array, int offset, int count,
            TimeSpan timeout, CancellationToken cancellationToken)
        {
            return WaitForAsyncImpl(link, array, offset, count, timeout, cancellationToken);
        }

        public static Task<bool> WaitForAsync(this ILink link, ArraySegment<byte> arraySegment,
            TimeSpan timeout, CancellationToken cancellationToken)
        {
            return WaitForAsyncImpl(link, arraySegment.Array, arraySegment.Offset, arraySegment.Count, timeout,
                cancellationToken);
        }
    }
}
