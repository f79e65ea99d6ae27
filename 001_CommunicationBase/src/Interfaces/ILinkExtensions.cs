/*
 * Offers convenience overloads on ILink that write or read a whole array from index 0. One of them
 * turns the bool write result into a Result.
 */
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Communication.Base.Interfaces
{
    public static class ILinkExtensions
    {
        public static Task<bool> FmbWriteAsync(this ILink link, byte[] bytes, CancellationToken ct)
        {
            return link.FmbWriteAsync(bytes, 0, bytes.Length, ct);
        }

        /// <summary>
        /// A false from the link becomes a failure carrying the FailedToSendBytes message.
        /// </summary>
        public static async Task<Result> FmbWriteBytesAsync(this ILink link, byte[] bytes, CancellationToken ct)
        {
            return await link.FmbWriteAsync(bytes, 0, bytes.Length, ct)
                ? Result.Ok()
                : Result.Fail(Resources.FailedToSendBytes);
        }

        public static Task<int> ReadAsync(this ILink link, byte[] buffer, CancellationToken ct)
        {
            return link.ReadAsync(buffer, 0, buffer.Length, ct);
        }
    }
}
