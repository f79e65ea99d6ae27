/*
 * Reads raw bytes from one serial debug port, decodes them into debug packets and passes each
 * packet to a log writer and a hub publisher. The constructor builds the writer, publisher, serial
 * link and packet listener, then starts opening the port without waiting. Once the listener is
 * initialised, the port's DataReceived handler drains incoming bytes into the listener, which
 * raises OnPacketReceived for each decoded packet. One cancellation token source is shared by the
 * writer, the publisher, port opening and the read loop, so disposing stops all of them. If
 * opening or initialising fails, OnClose is raised with the port name and the reader disposes
 * itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Protocol;
using Communication.Debug;
using CommunicationWrapper;
using CommunicationWrapper.Serial;
using Configurator.Logging.Base;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Web;
using System.IO.Ports;

namespace Configurator.Core.Services.PortTracking;

public sealed class DebugPortReader : IDisposable
{
    private const int ReadBufferSize = 4096;
    private readonly ILogger _log;
    private readonly IDebugPortListener _packetsListener;
    private readonly string _portName;
    private readonly DebugPortPublisher _publisher;
    private readonly SerialPortLink _serialPortLink;
    private readonly CancellationTokenSource _tokenSource;
    private readonly DebugPortWriter _writer;
    private readonly byte[] _readBuffer;

    public DebugPortReader(string portName, ITerminalHubPublisher hubPublisher, 
        IMessageTableLocator messageTableLocator, ILoggerFactory loggerFactory)
    {
        _readBuffer = new byte[ReadBufferSize];
        _tokenSource = new CancellationTokenSource();
        _portName = portName;
        _log = loggerFactory.GetLogger<DebugPortReader>(this);
        _writer = new DebugPortWriter(portName, _tokenSource.Token);
        _publisher = new DebugPortPublisher(portName, hubPublisher, _tokenSource.Token);
        _serialPortLink = (SerialPortLink)Link.SerialPort(loggerFactory);
        _packetsListener = DebugCommunicationFacade.CreateDebugPortListener(messageTableLocator,new DebugPortListenerOptions{
            ShowBinaryPacketDumpIfCantDecode = true});
        _packetsListener.OnPacketReceived += PacketsListener_OnPacketReceived;
        // Not awaited, so the constructor returns before the port is open, and a failure is
        // reported only through OnClose.
        StartReading().ConfigureAwait(false);
    }

    public event EventHandler<string>? OnClose;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!disposing) return;
        // Resources are released before the token is cancelled, so the DataReceived handler is
        // detached and the port closed first.
        ReleaseResources();
        _tokenSource?.Cancel();
        _tokenSource?.Dispose();
    }

    ~DebugPortReader()
    {
        Dispose(false);
    }

    public Result RedirectDebugPortLog(string fileName)
    {
        return _writer.RedirectDebugPortLog(fileName);
    }

    public Result StopDebugPortLog()
    {
        return _writer.StopDebugPortLog();
    }

    private async Task StartReading()
    {
        if (!await OpenPortAsync()) return;
        try
        {
            await _packetsListener.InitAfterConnectedToPortAsync(_serialPortLink, _tokenSource.Token);
            // The byte handler is attached only after the listener is initialised, so no bytes
            // reach the listener before it is ready.
            _serialPortLink.SerialPort.DataReceived += SerialPort_DataReceived;
        }
        catch (Exception e)
        {
            _log.Error(e, $"StartReading {_portName}");
            // The owner is told before Dispose runs; PortManager reacts by removing this reader
            // from its map and disposing it.
            OnClose?.Invoke(this, _portName);
            Dispose();
        }
    }

    private async Task<bool> OpenPortAsync()
    {
        if (_serialPortLink.Connected) return true;
        var result = await _serialPortLink.OpenAsync(_portName, _tokenSource.Token);
        if (result.IsSuccess) return true;
        _log.Error($"{nameof(OpenPortAsync)}() -> cannot open port, so disposing reader on {_portName}, error: {result.Error} ");
        OnClose?.Invoke(this, _portName);
        Dispose();
        return false;
    }

    private void PacketsListener_OnPacketReceived(
        IEventBasedProtocolHandler<DebugPacket> sender,
        DebugPacket packet)
    {
        _writer.OnNext(packet);
        _publisher.OnNext(packet);
    }

    private void DispatchReceivedBytes(int bytesRead)
    {
        if (bytesRead == 0) return;
        // Only the filled prefix of the shared buffer is passed on; the next read overwrites it.
        _packetsListener.ReceiveBytes(_readBuffer.AsSpan().Slice(0, bytesRead));
    }

    private int ReadReceivedBytes(SerialPort port)
    {
        if (port.BytesToRead == 0) return 0;
        // Reads at most the smaller of the pending count and 4096: with 10000 bytes pending, the
        // first pass requests 4096 bytes and the loop in ReadAndDispatchReceivedBytes picks up the
        // rest.
        return port.Read(_readBuffer, 0, Math.Min(port.BytesToRead, _readBuffer.Length));
    }

    private void ReadAndDispatchReceivedBytes(SerialPort port)
    {
        // Loops until the backlog is empty, the port closes or the reader is cancelled, because
        // one DataReceived event can cover several reads.
        while (!_tokenSource.IsCancellationRequested && port.IsOpen && port.BytesToRead > 0)
        {
            var bytesRead = ReadReceivedBytes(port);
            DispatchReceivedBytes(bytesRead);
        }
    }

    private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        var serialPort = (SerialPort)sender;
        ReadAndDispatchReceivedBytes(serialPort);
    }

    private void ReleaseResources()
    {
        _packetsListener.OnPacketReceived -= PacketsListener_OnPacketReceived;
        if (_serialPortLink?.SerialPort != null)
        {
            _serialPortLink.SerialPort.DataReceived -= SerialPort_DataReceived;
            _serialPortLink.Close();
        }
        _writer.OnCompleted();
    }
}
