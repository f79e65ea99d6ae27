/*
 * Encodes text as ASCII and writes it through the int-timeout WriteAsync, so the result is false
 * on timeout, cancellation or failure.
 */
using System.Text;
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkWriteStringAsync
    {
        public static Task<bool> WriteStringAsync(this ILink link, string text,
            CancellationToken cancellationToken = default)
        {
            // Encoding.ASCII replaces any character above 127 with '?', so non-ASCII text is not
            // sent as given.
            return link.WriteAsync(Encoding.ASCII.GetBytes(text), Timeout.Infinite, cancellationToken);
        }

        public static Task<bool> WriteStringAsync(this ILink link, string text, int timeout,
            CancellationToken cancellationToken = default)
        {
            return link.WriteAsync(Encoding.ASCII.GetBytes(text), timeout, cancellationToken);
        }

        public static Task<bool> WriteStringAsync(this ILink link, string text, TimeSpan timeout,
            CancellationToken cancellationToken = default)
        {
            // A TimeSpan becomes whole milliseconds; for example, 1.5 s is 15,000,000 / 10,000 =
            // 1500.
            return link.WriteAsync(Encoding.ASCII.GetBytes(text),
                (int) (timeout.Ticks / TimeSpan.TicksPerMillisecond), cancellationToken);
        }
    }
}
