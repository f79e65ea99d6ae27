/*
 * Wraps a System.IO.Ports.SerialPort as an IStpLink. OpenAsync creates and opens the port, and the
 * read and write calls pass the current port to a SerialPortReader or SerialPortWriter, which do
 * the byte-level work. The port field is the shared state; Interlocked swaps let Close and
 * OpenAsync each act on a single reference, and Connected reads its IsOpen. The last successfully
 * opened name is kept apart from the port, so after Close the link can reopen it or poll for the
 * device reappearing.
 */
using Configurator.Shared.Web;
using Configurator.Logging.Base;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.IO.Ports;
using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Functional;
using Configurator.StaticResources;

namespace CommunicationWrapper.Serial;

public sealed class SerialPortLink : IStpLink
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly SerialPortReader _reader;
    private readonly SerialPortWriter _writer;
    private ILogger _logger;
    private SerialPort _port;
    /// <summary>
    /// Port name from the last successful open; Close leaves it set, and TryReopenAsync and
    /// WaitForArrivalAsync depend on it.
    /// </summary>
    private string _oldAddress;

    public SerialPort SerialPort => _port;

    public string Address => _port?.PortName;

    public bool LinkCreated => _port != null;
    public bool Connected => LinkCreated && (_port?.IsOpen ?? false);

    public LinkType LinkType => LinkType.COM;

    public SerialPortLink(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory.GetLogger("Serial Link [-]");
        _reader = new SerialPortReader(loggerFactory);
        _writer = new SerialPortWriter(loggerFactory);

    }

    /// <summary>
    /// Fails with PortIsNotInitialized until some OpenAsync call has succeeded; after that it
    /// reopens the same name through the full retry loop.
    /// </summary>
    public async Task<Result> TryReopenAsync(CancellationToken ct)
    {
        if (_oldAddress == null)
        {
            return Result.Fail(Resources.PortIsNotInitialized);
        }
        return await OpenAsync(_oldAddress, ct);
    }

    /// <summary>
    /// Refuses to replace a port that is still open and disposes a closed one first. It then makes
    /// up to four attempts, each on a fresh SerialPort after a 300 ms wait. Only success stores the
    /// port, the port-named logger and the address. Cancellation during a wait stops retrying and
    /// returns the same failure as running out of attempts.
    /// </summary>
    public async Task<Result> OpenAsync(string address, CancellationToken ct)
    {
        var log = _loggerFactory.GetLogger("Serial link [" + address + "]");

        // CompareExchange with null as both values never changes the field; it serves as an atomic
        // read.
        var oldPort = Interlocked.CompareExchange(ref _port, null, null);
        if (oldPort != null)
        {
            if (oldPort.IsOpen)
            {
                log.Error($"Link not closed. Port {address} rejected");
                return Result.Fail($"Port {address} rejected connection. Something has already connected to {address}.");
            }

            try
            {
                oldPort.Dispose();
            }
            catch (Exception disposeException)
            {
                log.Warn(disposeException, "Error while disposing port.");
            }
        }

        try
        {
            SerialPort port;
            int delayAfterOpenMs = 300; //When first time opening this was necessary to accommodate for instability of port itself, otherwise first connection attempt was failing.
            // Three retries plus the first try make four attempts, so the failure log reports 4.
            int retryMaxCount = 3 + 1;
            for (int attempt = 1; attempt <= retryMaxCount; attempt++)
            {
                port = new SerialPort
                {
                    PortName = address,
                    BaudRate = 115200,
                    // These parameters are checked for change when opening a port.
                    Parity = Parity.None,
                    StopBits = StopBits.One,

                    // The device requires RTS/DTR for communication.
                    DtrEnable = true,
                    RtsEnable = true,
                    ReadTimeout = 500,
                    WriteTimeout = 500,
                    ReceivedBytesThreshold = 1,
                    ReadBufferSize = 1048576
                };

                try
                {
                    // The delay runs before every attempt, so four failed attempts spend at least
                    // 1.2 seconds just waiting.
                    await Task.Delay(delayAfterOpenMs, ct).ConfigureAwait(false);
                    log.Debug(() => $"[Attempt: {attempt} out of {retryMaxCount}] opening port.");
                    port.Open();
                    log.Debug(() => $"Port opened");
                    // The new port becomes visible only after Open succeeds, together with the
                    // port-named logger and the remembered address.
                    Interlocked.Exchange(ref _port, port);
                    Interlocked.Exchange(ref _logger, log);
                    Interlocked.Exchange(ref _oldAddress, port.PortName);
                    return Result.Ok();
                }
                catch (OperationCanceledException)
                {
                    // Only the Delay takes ct, so this branch means the caller cancelled before
                    // Open was called; no further attempts are made.
                    break;
                }
                catch (Exception openException)
                {
                    // Failed attempts log through _logger, which is still the previous logger, not
                    // the port-named one.
                    _logger.Warn(openException, $"[Attempt: {attempt} out of {retryMaxCount}] Unable to open port.");
                }

                try
                {
                    port.Dispose();
                }
                catch (Exception disposeException)
                {
                    _logger.Warn(disposeException, $"[Attempt: {attempt} out of {retryMaxCount}] Error while disposing port.");
                }
            }

            _logger.Error($"Tried to connect {retryMaxCount} times.");
            return Result.Fail(string.Format(Resources.UnableToOpenFmt0, address));
        }
        catch (Exception exception)
        {
            _logger.Error(exception, nameof(_port.Open));
            return Result.Fail(string.Format(Resources.UnableToOpenFmt0, address));
        }
    }

    public void Close()
    {
        // Taking the field and nulling it in one step means concurrent Close calls close and
        // dispose the port at most once.
        var port = Interlocked.Exchange(ref _port, null);
        if (port == null)
        {
            return;
        }

        // Close and Dispose sit in separate try blocks so a failed close still disposes; both
        // errors are logged rather than thrown.
        if (port.IsOpen)
        {
            try
            {
                _logger.Debug(() => $"Closing port");
                port.Close();
                _logger.Debug(() => $"Port closed");
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"Failed to close port.");
            }
        }

        try
        {
            _logger.Debug(() => $"Disposing port");
            port.Dispose();
            _logger.Debug(() => $"Port disposed");
        }
        catch (Exception exception)
        {
            _logger.Error(exception, $"Failed to dispose port.");
        }
    }

    /// <summary>
    /// The raw-byte reads do not check Connected; the reader returns -1 when the port is null or
    /// closed.
    /// </summary>
    public async Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => $"Won't read because cancelation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        return await _reader.ReadAsync(_port, array, offset, count, ct);
    }

    public async Task<int> ReadAsync(byte[] array, int offset, int count, int timeoutMs, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => $"Won't read because cancelation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        return await _reader.ReadAsync(_port, array, offset, count, timeoutMs, ct);
    }

    /// <summary>
    /// Returns the default Maybe without reading when the port is not open; a cancellation already
    /// requested throws instead.
    /// </summary>
    public async Task<Maybe<Response>> ReadAsync(byte[] protocolId, byte[] commandId, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => $"Won't read because cancelation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            return default;
        }

        return await _reader.ReadAsync(_port, protocolId, commandId, ct);
    }

    /// <summary>
    /// Reads until the received bytes end with expectedEnd, or until 200 ms of silence when
    /// expectedEnd is null or empty.
    /// </summary>
    public async Task<Maybe<Response>> ReadToExpectedEndAsync(byte[] expectedEnd, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => $"Won't read because cancelation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            return default;
        }

        return await _reader.ReadAsync(_port, expectedEnd, ct);
    }

    public async Task<bool> FmbWriteAsync(byte[] array, int offset, int count, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Trace(() => $"Won't write because cancelation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        return await _writer.FmbWriteAsync(_port, array, offset, count, ct);
    }

    /// <summary>
    /// Here a cancelled token is only logged, not thrown, and is still passed to the writer; a port
    /// that is not connected yields a failed Result.
    /// </summary>
    public async Task<Result> FmbWriteAsync(ICommand command, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Trace(() => $"Won't write because cancelation was requested.");
        }

        if (!Connected)
        {
            return Result.Fail(Resources.CouldNotWriteToSerialPortItIsNotConnected);
        }

        return await _writer.FmbWriteAsync(_port, command, ct);
    }

    public async Task<bool> WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Trace(() => $"Won't write because cancelation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        return await _writer.WriteAsync(_port, bytes, ct);
    }

    /// <summary>
    /// Polls the port list once a second until the remembered port reappears or ct is cancelled.
    /// </summary>
    public async Task<bool> WaitForArrivalAsync(CancellationToken ct)
    {
        return await WaitForArrivalAsync(delayBeforeCheckMs: 1000, ct);
    }

    /// <summary>
    /// Returns true once GetPortNames lists the remembered name, compared ignoring case. It returns
    /// false only after ct is cancelled, because a cancelled Delay just re-tests the loop
    /// condition. With delayBeforeCheckMs of zero or less the loop checks without ever awaiting. If
    /// no port was ever opened the name is null, nothing matches, and the call waits for
    /// cancellation.
    /// </summary>
    public async Task<bool> WaitForArrivalAsync(int delayBeforeCheckMs, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            if (delayBeforeCheckMs > 0)
            {
                try
                {
                    await Task.Delay(delayBeforeCheckMs, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // Timed out or explicitly cancelled.
                    continue;
                }
            }

            var addresses = SerialPort.GetPortNames();
            if (addresses.Any(address => string.Equals(address, _oldAddress, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Like WaitForArrivalAsync, but waits until the open port has unread bytes; a closed or
    /// missing port is simply checked again after the next delay.
    /// </summary>
    public async Task<bool> WaitForDataAsync(int delayBetweenChecksMs, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            if (delayBetweenChecksMs > 0)
            {
                try
                {
                    await Task.Delay(delayBetweenChecksMs, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    continue;
                }
            }

            // Copied to a local so a concurrent Close that nulls the field does not change which
            // port the checks below use.
            var port = _port;
            if (port != null && port.IsOpen)
            {
                if (port.BytesToRead > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
