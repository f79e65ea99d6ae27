/*
 * Reads one chunk of up to 1024 bytes from a link and decodes it as ASCII. It neither waits for a
 * delimiter nor fills the buffer.
 */
using System.Text;
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkReadStringAsync
    {
        public static Task<string> ReadStringAsync(this ILink link, CancellationToken cancellationToken = default)
        {
            return ReadStringAsync(link, Timeout.Infinite, cancellationToken);
        }
        
        public static async Task<string> ReadStringAsync(this ILink link, int timeout, CancellationToken cancellationToken = default)
        {
            var buffer = new byte[1024];
            var read = await link.ReadAsync(buffer, timeout, cancellationToken).ConfigureAwait(false);
            // A negative result (timeout, cancellation or failure in the timeout ReadAsync) and a
            // zero-byte read both give an empty string, so callers cannot tell them apart.
            return read > 0 ? Encoding.ASCII.GetString(buffer, 0, read) : string.Empty;
        }
        
        public static Task<string> ReadStringAsync(this ILink link, TimeSpan timeout, CancellationToken cancellationToken = default)
        {
            return ReadStringAsync(link, (int) (timeout.Ticks / TimeSpan.TicksPerMillisecond), cancellationToken);
        }
    }
}
