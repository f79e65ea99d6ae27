namespace Configurator.Core.Providers
{
    /// <summary>
    /// Many readers or one writer. Not tied to threads, so a lock taken before an await can be
    /// released after it.
    /// </summary>
    public sealed class AsyncReaderWriterLock
    {
        private readonly SemaphoreSlim _readerCountLock = new(1, 1);
        private readonly SemaphoreSlim _writerLock = new(1, 1);
        private int _readerCount;

        public async Task AcquireReaderLockAsync()
        {
            await _readerCountLock.WaitAsync();
            try
            {
                // The first reader holds the writer lock for all readers until the last one leaves.
                if (++_readerCount == 1)
                {
                    await _writerLock.WaitAsync();
                }
            }
            finally
            {
                _readerCountLock.Release();
            }
        }

        public void ReleaseReaderLock()
        {
            _readerCountLock.Wait();
            try
            {
                if (--_readerCount == 0)
                {
                    _writerLock.Release();
                }
            }
            finally
            {
                _readerCountLock.Release();
            }
        }

        public Task AcquireWriterLockAsync() => _writerLock.WaitAsync();

        public void AcquireWriterLock() => _writerLock.Wait();

        public void ReleaseWriterLock() => _writerLock.Release();
    }
}
