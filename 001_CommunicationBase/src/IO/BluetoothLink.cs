/*
 * Implements the Bluetooth link, with subclasses supplying how a BluetoothClient is created and
 * connected. OpenAsync parses the address into a serial-port endpoint and ConnectInternal retries
 * the connection, storing the normalized remote address so TryReopenAsync and the waiting methods
 * can reuse it. Read and write calls check cancellation and connection state, then hand the
 * current client to BlueToothReader or BlueToothWriter. Close detaches and disposes the client,
 * and a new OpenAsync is only accepted after that.
 */
using System.Net.Sockets;
using Configurator.Base;
using Configurator.Base.Asynchronous;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Functional;
using Communication.Base.Interfaces;
using Configurator.Shared.Web;
using Configurator.Logging.Base;
using Configurator.StaticResources;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace Communication.Base.IO;

public abstract class BluetoothLink : IStpLink
{
    private readonly ILogger _logger;
    private readonly BlueToothReader _reader;
    private readonly BlueToothWriter _writer;
    /// <summary>
    /// Null until a connection attempt creates a client, and null again after Close; LinkCreated
    /// and Connected are derived from it.
    /// </summary>
    private BluetoothClient? _blueToothClient;
    /// <summary>
    /// Set only after a successful connection and kept through Close, so TryReopenAsync reconnects
    /// to the last address; it is null before the first connection.
    /// </summary>
    private string? _oldAddress;

    protected abstract BluetoothClient CreateBluetoothClient();
    protected abstract void ConnectBluetoothClientTo(BluetoothClient bluetoothClient, BluetoothEndPoint endpoint);

    protected BluetoothLink(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.GetLogger<BluetoothLink>(this);
        _reader = new BlueToothReader(loggerFactory);
        _writer = new BlueToothWriter(loggerFactory);
    }

    /// <summary>
    /// Recomputed on each access from the live socket, and empty when there is no remote endpoint.
    /// </summary>
    public string Address => GetAddress();
    public bool LinkCreated => _blueToothClient != null;
    public bool Connected => _blueToothClient?.Connected ?? false;
    public LinkType LinkType => LinkType.Bluetooth;

    #region ILink
    /// <summary>
    /// Goes through OpenAsync, so Close must be called first or the reopen is rejected.
    /// </summary>
    public async Task<Result> TryReopenAsync(CancellationToken ct)
    {
        if (_oldAddress == null)
        {
            return Result.Fail(Resources.PortIsNotInitialized);
        }

        return await OpenAsync(_oldAddress, ct);
    }

    public async Task<Result> OpenAsync(string address, CancellationToken ct)
    {
        // A client that exists but is not connected also blocks opening. A failed attempt in
        // ConnectInternal can leave such a client assigned, so call Close before opening again.
        if (Connected || LinkCreated)
        {
            _logger.Error($"Link not closed. Address {address} rejected");
            return Result.Fail($"Link not closed. Address {address} rejected");
        }

        // The connection is only attempted when the address parses; otherwise the parse failure is
        // returned.
        return await CreateEndPoint(address).OnSuccess(
            async endpoint => await ConnectInternal(endpoint, ct));
    }

    public void Close()
    {
        // Taking the client out atomically means only one caller closes and disposes a given
        // client, even if Close runs twice at once.
        var client = Interlocked.Exchange(ref _blueToothClient, null);
        if (client == null) return;
        try
        {
            // Errors from Close and Dispose are logged rather than thrown, so Dispose still runs
            // after a failing Close.
            if (client.Connected)
            {
                client.Close();
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "CloseConnection - Close");
        }

        try
        {
            client.Dispose();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "CloseConnection - Dispose");
        }
    }

    public async Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct)
    {
        // Cancellation throws OperationCanceledException instead of returning; a missing
        // connection returns -1, the same value the reader uses for errors.
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => "Won't read because cancellation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            _logger.Error("Bluetooth not connected");
            return -1;
        }

        return await _reader.ReadAsync(_blueToothClient, array, offset, count, ct);
    }

    public Task<int> ReadAsync(byte[] array, int offset, int count, int timeoutMs, CancellationToken ct)
    {
        // As the serial link: a read that brings nothing within the timeout gives 0.
        return new TaskRunnerWithTimeout(timeoutMs).RunAsync(token => ReadAsync(array, offset, count, token), ct);
    }

    /// <summary>
    /// Reads a header-framed reply and checks its protocol and command ids; any mismatch gives an
    /// empty result.
    /// </summary>
    public async Task<Maybe<Response>> ReadAsync(byte[] protocolId, byte[] commandId, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => "Won't read because cancellation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            _logger.Error("Bluetooth not connected");
            return default;
        }

        return await _reader.ReadAsync(_blueToothClient, protocolId, commandId, ct);
    }
    /// <summary>
    /// Reads until the data ends with expectedEnd, or until data stops arriving when expectedEnd is
    /// empty.
    /// </summary>
    public async Task<Maybe<Response>> ReadToExpectedEndAsync(byte[] expectedEnd, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Debug(() => "Won't read because cancellation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            _logger.Error("Bluetooth not connected");
            return default;
        }

        return await _reader.ReadAsync(_blueToothClient, expectedEnd, ct);
    }

    /// <summary>
    /// Drains pending input before sending, as BlueToothWriter does for all Fmb writes.
    /// </summary>
    public async Task<bool> FmbWriteAsync(byte[] array, int offset, int count, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Trace(() => "Won't write because cancellation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            _logger.Error("Attempt to write when Bluetooth is not connected.");
            return false;
        }

        return await _writer.FmbWriteAsync(_blueToothClient, array, offset, count, ct);
    }

    public async Task<Result> FmbWriteAsync(ICommand command, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Trace(() => "Won't write because cancellation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            _logger.Error("Attempt to write when Bluetooth is not connected.");
            return Result.Fail(Resources.BluetoothNotConnected);
        }

        return await _writer.FmbWriteAsync(_blueToothClient, command, ct);
    }

    /// <summary>
    /// Unlike the Fmb writes, this does not discard pending input before sending.
    /// </summary>
    public async Task<bool> WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            _logger.Trace(() => "Won't write because cancellation was requested.");
            ct.ThrowIfCancellationRequested();
        }

        if (!Connected)
        {
            _logger.Error("Attempt to write when Bluetooth is not connected.");
            return false;
        }

        return await _writer.WriteAsync(_blueToothClient, bytes, ct);
    }

    public async Task<bool> WaitForArrivalAsync(CancellationToken ct)
    {
        return await WaitForArrivalAsync(1000, ct);
    }

    /// <summary>
    /// Polls the client's paired devices every delayBeforeCheckMs until the last connected address
    /// appears. It returns false when no address was stored yet, and a cancellation during the
    /// delay throws instead of returning false.
    /// </summary>
    public async Task<bool> WaitForArrivalAsync(int delayBeforeCheckMs, CancellationToken ct)

    {
        if (_blueToothClient is null)
            throw new InvalidOperationException("Link is not created");
        if (!BluetoothAddress.TryParse(_oldAddress, out var address))
        {
            return false;
        }

       
        while (!ct.IsCancellationRequested)
        {
            if (_blueToothClient.PairedDevices.Any(device => device.DeviceAddress == address))
            {
                return true;
            }

            await Task.Delay(delayBeforeCheckMs, ct).ConfigureAwait(false);
        }

        return false;
    }

    /// <summary>
    /// Each round waits up to about a second inside WaitForData and then sleeps
    /// delayBetweenChecksMs. The stored address is only checked for being parseable.
    /// </summary>
    public async Task<bool> WaitForDataAsync(int delayBetweenChecksMs, CancellationToken ct)

    {
        if (_blueToothClient is null)
            throw new InvalidOperationException("Link is not created");
        if (!BluetoothAddress.TryParse(_oldAddress, out _))
        {
            return false;
        }


        while (!ct.IsCancellationRequested)
        {
            if ((await _reader.WaitForData(_blueToothClient.GetStream(), ct)).IsSuccess)
            {
                return true;
            }

            await Task.Delay(delayBetweenChecksMs, ct).ConfigureAwait(false);
        }

        return false;
    }
    #endregion ILink

    /// <summary>
    /// Each try closes the previous client, creates a fresh one and connects it. Only
    /// SocketException is retried, up to 15 tries or until more than 3000 ms have passed since the
    /// start; any other exception fails at once. Example: if each failing try takes about a second,
    /// the third failure is past 3000 ms and the call fails after 3 tries.
    /// </summary>
    private async Task<Result> ConnectInternal(BluetoothEndPoint endpoint, CancellationToken ct)
    {
        await Task.Delay(100, ct).ConfigureAwait(false);
        var isConnected = false;

        int retryCounter = 1;
        DateTime timeConnectStarted = DateTime.Now;

        while (!isConnected)
        {
            await Task.Delay(100, ct).ConfigureAwait(false);
            try
            {
                _logger.Debug(() => "Connecting");

                Close();
                _blueToothClient = CreateBluetoothClient();
                ConnectBluetoothClientTo(_blueToothClient, endpoint);
                isConnected = true;

                _logger.Trace(() => $"Connected to {endpoint.Address} successfully after {retryCounter} tries");
            }
            catch (SocketException socketEx)
            {
                _logger.Debug(() => "Exception during Connect: " + socketEx.GetType().FullName + " " + socketEx.Message);

                // The count check comes first, so the 15th failure reports the try limit even when
                // still within the time limit.
                if (retryCounter >= 15)
                {
                    _logger.Error($"{socketEx.Message}. Socket might still be in use, tried to connect {15} times");
                    return Result.Fail($"{socketEx.Message}. Socket might still be in use, tried to connect {15} times");
                }
                if ((DateTime.Now - timeConnectStarted).TotalMilliseconds > 3000)
                {
                    string errorMsg = $"{socketEx.Message}. Exceeded max allowed connection time of {3000} ms. Connection is lost, tried to connect {retryCounter} times";
                    _logger.Error(errorMsg);
                    return Result.Fail(errorMsg);
                }

                _logger.Warn($"Socket might still be in use. Trying to reconnect {retryCounter} out of {15} times");
                retryCounter++;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                return Result.Fail(ex.Message);
            }

            await Task.Delay(10, ct).ConfigureAwait(false);
        }

        // Success is confirmed from the client itself before the address is stored for reopening.
        if (_blueToothClient?.Connected ?? false)
        {
            _oldAddress = GetAddress();
            return Result.Ok();
        }

        _logger.Error("Failed to connect");
        return Result.Fail(Resources.ConnectFail);
    }

    private string GetAddress()
    {
        // Keeps the part of the endpoint string before the first ':' and left-pads it to 12
        // characters with '0'; a 10-character part such as 0A1B2C3D4E becomes 000A1B2C3D4E.
        var address = _blueToothClient?.Client?.RemoteEndPoint?.ToString();

        if (!string.IsNullOrEmpty(address))
        {
            return address.Split(':')[0].PadLeft(12, '0');
        }

        return string.Empty;
    }

    private Result<BluetoothEndPoint> CreateEndPoint(string portName)
    {
        if (!BluetoothAddress.TryParse(portName, out BluetoothAddress bluetoothAddress))
        {
            _logger.Error("Bluetooth link [" + portName + "]: Invalid bluetooth address");
            return Result.Fail<BluetoothEndPoint>(Resources.InvalidBluetoothAddress);
        }

        // Always targets the serial-port service of the parsed address.
        return Result.Ok(new BluetoothEndPoint(bluetoothAddress, BluetoothService.SerialPort));
    }
}
