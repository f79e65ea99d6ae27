/*
 * Reads from a link into a growing buffer until a condition on the bytes received so far holds. It
 * returns those bytes trimmed to length, or null on timeout, cancellation or failure. The byte and
 * byte-array overloads build that condition from Helpers.IndexOf, and every overload ends in
 * ReadUntilAsyncImpl. That method arms a timer and a token registration that complete a shared
 * TaskCompletionSource with null, then runs ReceiveDataAsync, which fills the same source.
 */
using Communication.Base;
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkReadUntilAsync
    {
        public static Task<byte[]?> ReadUntilAsync(this ILink link, byte exepected, CancellationToken cancellationToken)
        {
            // Timeout.InfiniteTimeSpan is negative, so these overloads set neither a timer nor a
            // read deadline.
            return ReadUntilAsyncImpl(link, tuple => Helpers.IndexOf(tuple.buff, tuple.offset, tuple.count, exepected) >= 0, Timeout.InfiniteTimeSpan, cancellationToken);
        }

        public static Task<byte[]?> ReadUntilAsync(this ILink link, byte[] exepected, CancellationToken cancellationToken)
        {
            return ReadUntilAsyncImpl(link, tuple => Helpers.IndexOf(tuple.buff, tuple.offset, tuple.count, exepected) >= 0, Timeout.InfiniteTimeSpan, cancellationToken);
        }

        public static Task<byte[]?> ReadUntilAsync(this ILink link, byte exepected, TimeSpan timeout, CancellationToken cancellationToken)
        {
            return ReadUntilAsyncImpl(link, tuple => Helpers.IndexOf(tuple.buff, tuple.offset, tuple.count, exepected) >= 0, timeout, cancellationToken);
        }

        public static Task<byte[]?> ReadUntilAsync(this ILink link, byte[] exepected, TimeSpan timeout, CancellationToken cancellationToken)
        {
            return ReadUntilAsyncImpl(link, tuple => Helpers.IndexOf(tuple.buff, tuple.offset, tuple.count, exepected) >= 0, timeout, cancellationToken);
        }

        public static Task<byte[]?> ReadUntilAsync(this ILink link, Func<(byte[] buff, int offset, int count), bool> predicate, CancellationToken cancellationToken)
        {
            return ReadUntilAsyncImpl(link, predicate, Timeout.InfiniteTimeSpan, cancellationToken);
        }

        public static Task<byte[]?> ReadUntilAsync(this ILink link, Func<(byte[] buff, int offset, int count), bool> predicate, TimeSpan timeout, CancellationToken cancellationToken)
        {
            return ReadUntilAsyncImpl(link, predicate, timeout, cancellationToken);
        }

        private static async Task<byte[]?> ReadUntilAsyncImpl(ILink link, Func<(byte[] buff, int offset, int count), bool> predicate, TimeSpan timeout, CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<byte[]?>();
            Timer? timer = null;
            var registration = new CancellationTokenRegistration();
            try
            {
                // Only a positive timeout arms the one-shot timer; zero and negative values mean
                // waiting without limit.
                if (timeout > TimeSpan.Zero)
                {
                    timer = new Timer(x => ((TaskCompletionSource<byte[]?>) x!).TrySetResult(null), completion,
                        timeout, Timeout.InfiniteTimeSpan);
                }

                if (cancellationToken.CanBeCanceled)
                {
                    // Cancellation also completes the source with null, so a cancelled wait
                    // returns null rather than throwing.
                    registration = cancellationToken.Register(x => ((TaskCompletionSource<byte[]?>) x!).TrySetResult(null!), completion);
                }

                // Awaited to completion before the result is read; the timeout also cancels the
                // read, and ReceiveDataAsync always completes the source in its finally.
                using var readSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                if (timeout > TimeSpan.Zero) readSource.CancelAfter(timeout);
                await ReceiveDataAsync(completion, link, predicate, readSource.Token);
                // TrySetResult ignores every call after the first. If the timer or the
                // registration set null before the reader finished, that null is what is returned.
                return await completion.Task.ConfigureAwait(false);
            }
            finally
            {
                registration.Dispose();
                timer?.Dispose();
            }
        }

        private static async Task ReceiveDataAsync(TaskCompletionSource<byte[]?> completion,
            ILink link,
            Func<(byte[] buff, int offset, int count), bool> predicate,
            CancellationToken cancellationToken)
        {
            try
            {
                var buffer = new byte[1024];
                var read = 0;
                var remaining = buffer.Length;

                while (!cancellationToken.IsCancellationRequested)
                {
                    // Each read goes into the free tail of the buffer, so bytes accumulate from
                    // index 0 and the predicate sees everything received so far.
                    var r = await link.ReadAsync(buffer, read, remaining, cancellationToken).ConfigureAwait(false);
                    read += r;
                    remaining -= r;

                    if (read >= 0 && predicate((buffer, 0, read)))
                    {
                        // The result is cut to the received length; for example, 37 bytes read
                        // into a 1024-byte buffer become a 37-byte array.
                        if (buffer.Length != read)
                        {
                            Array.Resize(ref buffer, read);
                        }

                        completion.TrySetResult(buffer);
                        return;
                    }

                    if (remaining != 0)
                    {
                        continue;
                    }

                    // When the buffer is full it is doubled. For example, 1024 bytes read grow it
                    // to 2048, leaving 2048 - 1024 = 1024 bytes free.
                    Array.Resize(ref buffer, buffer.Length * 2);
                    remaining = buffer.Length - read;
                }
            }
            catch (OperationCanceledException)
            {
                completion.TrySetResult(null);
            }
            catch (Exception)
            {
                // Failures from the link are swallowed and reported as null, the same as a
                // timeout.
                completion.TrySetResult(null);
            }
            finally
            {
                // This covers a loop exit caused by the token being cancelled between reads, which
                // sets no result of its own.
                completion.TrySetResult(null);
            }
        }
    }
}
