/*
 * Sends a text command over a link and then waits for a reply that matches a regular expression,
 * returning the match or null. The write is repeated until it reports success or the token is
 * cancelled; only after that does reading start.
 */
using Communication.Base.Interfaces;
using System.Text.RegularExpressions;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkExecuteAsync
    {
        /// <summary>
        /// Writes here have no timeout, so a failed attempt is retried at once. If cancellation
        /// ends the loop, the read that follows sees an already cancelled token and yields null.
        /// </summary>
        public static async Task<Match?> ExecuteAsync(this ILink link, string command, Regex regex,
            CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var success = await link.WriteStringAsync(command, cancellationToken).ConfigureAwait(false);
                if (success)
                {
                    break;
                }
            }

            return await link.ReadRegexAsync(regex, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The same millisecond timeout bounds each write attempt and, separately, the whole regex
        /// read.
        /// </summary>
        public static async Task<Match?> ExecuteAsync(this ILink link, string command, Regex regex, int timeout,
            CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var success = await link.WriteStringAsync(command, timeout, cancellationToken).ConfigureAwait(false);
                if (success)
                {
                    break;
                }
            }

            return await link.ReadRegexAsync(regex, timeout, cancellationToken).ConfigureAwait(false);
        }
    }
}
