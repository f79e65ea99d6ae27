/*
 * Reads ASCII text from a link until the accumulated text matches a regular expression, returning
 * the match or null. ReadRegexAsyncWithReadTimeout does the reading and applies its timeout to
 * each single read. ReadRegexAsyncImpl adds an overall deadline by linking a timed cancellation
 * source to the caller's token before calling it.
 */
using System.Text;
using System.Text.RegularExpressions;
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkReadRegexAsync
    {
        /// <summary>
        /// With no timeout this goes straight to the read loop, bounded only by the token.
        /// </summary>
        public static Task<Match?> ReadRegexAsync(this ILink link, Regex regex, CancellationToken cancellationToken = default)
        {
            return ReadRegexAsyncWithReadTimeout(link, regex, Timeout.Infinite, cancellationToken);
        }

        public static Task<Match?> ReadRegexAsync(this ILink link, Regex regex, int timeout, CancellationToken cancellationToken = default)
        {
            return ReadRegexAsyncImpl(link, regex, timeout, cancellationToken);
        }

        public static Task<Match?> ReadRegexAsync(this ILink link, Regex regex, TimeSpan timeout,
            CancellationToken cancellationToken = default)
        {
            // A TimeSpan is turned into whole milliseconds. For example, 2.5 s gives 25,000,000 /
            // 10,000 = 2500, and Timeout.InfiniteTimeSpan gives -1, which ReadRegexAsyncImpl
            // treats as no deadline.
            return ReadRegexAsyncImpl(link, regex, (int) (timeout.Ticks / TimeSpan.TicksPerMillisecond),
                cancellationToken);
        }

        private static async Task<Match?> ReadRegexAsyncWithReadTimeout(ILink link, Regex regex, int timeoutMs,
            CancellationToken cancellationToken)
        {
            var buffer = new byte[1024];
            var stringBuilder = new StringBuilder();
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    // This call goes through the int-timeout ReadAsync, which returns -1 on
                    // timeout, cancellation or failure instead of throwing.
                    var read = await link
                        .ReadAsync(buffer, timeoutMs, cancellationToken);

                    if (read < 0)
                    {
                        return null;
                    }

                    if (read > 0)
                    {
                        stringBuilder.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    }

                    // The whole text received so far is matched each time, so a match split across
                    // two reads is still found. A zero-byte read just retries the match.
                    var m = regex.Match(stringBuilder.ToString());
                    if (m.Success)
                    {
                        return m;
                    }
                }

                return null;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
        }

        private static async Task<Match?> ReadRegexAsyncImpl(ILink link, Regex regex, int timeout,
            CancellationToken cancellationToken)
        {
            if (timeout == Timeout.Infinite)
            {
                return await ReadRegexAsyncWithReadTimeout(link,
                    regex,
                    timeout,
                    cancellationToken).ConfigureAwait(false);
            }

            // A finite timeout acts both as an overall deadline through the linked source and as a
            // limit on each read inside the loop.
            if (cancellationToken.CanBeCanceled)
            {
                using var timeoutCancellationTokenSource = new CancellationTokenSource();
                using var cancellationTokenSource =
                    CancellationTokenSource.CreateLinkedTokenSource(timeoutCancellationTokenSource.Token,
                        cancellationToken);

                timeoutCancellationTokenSource.CancelAfter(timeout);
                return await ReadRegexAsyncWithReadTimeout(link,
                    regex,
                    timeout,
                    cancellationTokenSource.Token).ConfigureAwait(false);
            }

            using var timeoutCancellationTokenSource2 = new CancellationTokenSource();
            timeoutCancellationTokenSource2.CancelAfter(timeout);
            // The caller's token cannot be cancelled, so a timed token is made and the call
            // repeats. That new token can be cancelled, so the second pass takes the linked branch
            // above.
            return await ReadRegexAsyncImpl(link, regex, timeout, timeoutCancellationTokenSource2.Token).ConfigureAwait(false);
        }
    }
}
