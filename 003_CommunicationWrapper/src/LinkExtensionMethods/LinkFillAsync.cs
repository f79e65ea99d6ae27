/*
 * Reads from a link until a whole byte range has been filled, and reports whether every requested
 * byte arrived. The three public overloads differ only in how the range is given, and all go
 * through FillAsyncImpl, which validates the range and then loops over the link's partial reads.
 */
using Communication.Base.Interfaces;

namespace CommunicationWrapper.LinkExtensionMethods
{
    public static class LinkFillAsync
    {
        public static Task<bool> FillAsync(this ILink link, byte[] array, CancellationToken cancellationToken)
        {
            return FillAsyncImpl(link, array, 0, array.Length, cancellationToken);
        }

        public static Task<bool> FillAsync(this ILink link, byte[] array, int offset, int count,
            CancellationToken cancellationToken)
        {
            return FillAsyncImpl(link, array, offset, count, cancellationToken);
        }

        public static Task<bool> FillAsync(this ILink link, ArraySegment<byte> arraySegment,
            CancellationToken cancellationToken)
        {
            return FillAsyncImpl(link, arraySegment.Array, arraySegment.Offset, arraySegment.Count, cancellationToken);
        }

        /// <summary>
        /// Rejects a range that leaves the array. For example, with a 10-byte array, offset 8 and
        /// count 3 give 8 + 3 = 11 &gt; 10, which throws for count.
        /// </summary>
        private static void CheckValues(ILink link, byte[] array, int offset, int count)
        {
            if (link is null)
            {
                throw new ArgumentNullException(nameof(link));
            }

            if (array is null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            if (offset < 0 || array.Length <= offset)
            {
                throw new ArgumentOutOfRangeException(nameof(offset));
            }

            // ReSharper disable once InvertIf
            if (count < 0 || array.Length < offset + count)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
        }

        private static async Task<bool> FillAsyncImpl(ILink link, byte[] array, int offset, int count,
            CancellationToken cancellationToken)
        {
            // A zero-length request counts as filled and returns before any argument checks.
            if (count == 0)
            {
                return true;
            }

            CheckValues(link, array, offset, count);

            try
            {
                // A read may return fewer bytes than asked, so offset and count advance by what
                // arrived until nothing is left.
                while (count > 0 && !cancellationToken.IsCancellationRequested)
                {
                    var size = await link.ReadAsync(array, offset, count, cancellationToken).ConfigureAwait(false);
                    offset += size;
                    count -= size;
                }

                // Cancellation noticed between reads ends the loop early and gives false; bytes
                // already read stay in the array.
                return count == 0;
            }
            catch (OperationCanceledException)
            {
                // A cancellation thrown from inside a read is also reported as false rather than
                // rethrown.
                return false;
            }
        }
    }
}
