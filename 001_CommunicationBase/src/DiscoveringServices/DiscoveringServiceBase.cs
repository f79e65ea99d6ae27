/*
 * Runs a repeating discovery loop for one connection type. StartDiscoveringService queues a Run
 * request that installs a token source and awaits the loop, and StopDiscoveringService cancels
 * that source. Each pass asks the subclass for the current device set and compares it with the
 * active set. Removed devices are announced directly; for arrived and unchanged devices an event
 * is sent, and the loop blocks until a listener calls NotifyPortValidity with Ok or Invalid. That
 * call adds or removes the device. The active set is shared between the loop and those callbacks
 * and is guarded by locking on it.
 */
using Communication.Base.DiscoveringServices.Events;
using Configurator.Base;
using Configurator.Base.Asynchronous;
using Configurator.Base.Communication;
using Configurator.Logging.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Communication.Base.DiscoveringServices;

public abstract class DiscoveringServiceBase : ObservableService<PortChangedEventArgs>
{
	private readonly ILogger _logger;
	private readonly HashSet<DiscoveredDevice> _activeDevices = new();
	private readonly ConnectionType _connectionType;
	private readonly AsyncSemaphore _semaphore = new();

	private CancellationTokenSource? _cancellationTokenSource;

	/// <summary>
	/// -1 marks "nothing logged yet", so the first pass after a start or Stop always logs its
	/// count.
	/// </summary>
	private int _lastDiscoveredDevicesCount = -1;

	private TaskCompletionSource<bool>? _deviceCheckCompletionSource;

	protected abstract int WaitBetweenDiscoveringMs { get; }

	protected DiscoveringServiceBase(
		ConnectionType connectionType,
		ILoggerFactory loggerFactory)
	{
		_connectionType = connectionType;
		_logger = loggerFactory.GetLogger<DiscoveringServiceBase>(this);
	}

	protected virtual bool IsEnabled() => true;

	public void StartDiscoveringService()
	{
		// Returns at once; the request runs on the thread pool, so this code does not order two
		// calls made back to back.
		_ = Task.Run(() => OnDiscoveringServiceStateChanged(DiscoveringServiceStateEventArgs.Run));
	}

	public void StopDiscoveringService()
	{
		_ = Task.Run(() => OnDiscoveringServiceStateChanged(DiscoveringServiceStateEventArgs.Stop));
	}

	private async void OnDiscoveringServiceStateChanged(DiscoveringServiceStateEventArgs e)
	{
		switch (e.State)
		{
			case DiscoveringServiceState.Stop:
				{
					_lastDiscoveredDevicesCount = -1;

					// Swapping in null means only one Stop cancels a given source.
					CancellationTokenSource? cts = Interlocked.Exchange(ref _cancellationTokenSource, null);
					if (cts != null)
					{
						cts.Cancel();
					}
				}
				break;

			case DiscoveringServiceState.Run:
				{
					if (!IsEnabled())
					{
						_logger.Warn($"{_connectionType} connection is disabled");
						break;
					}

					var cts = new CancellationTokenSource();
					// Only the first Run with no active token source starts the loop; a second Run
					// is dropped until Stop or the end of the loop clears the slot.
					if (Interlocked.CompareExchange(ref _cancellationTokenSource, cts, null) == null)
					{
						try
						{
							await InfiniteDiscovering(cts.Token);
						}
						catch (Exception ex)
						{
							_logger.Error(ex, nameof(OnDiscoveringServiceStateChanged) + "(...)");
						}
						finally
						{
							// Clears the slot only if it still holds this run's source, so a
							// source installed by a newer Run after Stop is left in place.
							Interlocked.CompareExchange(ref _cancellationTokenSource, null, cts);
						}
					}
				}
				break;
		}
	}

	private async Task<HashSet<DiscoveredDevice>> DiscoverDeviceList(CancellationToken cancellationToken)
	{
		var sw = Stopwatch.StartNew();
		// If the core call throws, count stays -1. For example, with a last count of 3 this logs
		// "Discovered -1" and stores -1.
		int count = -1;

		try
		{
			var discoveredDevices = await DiscoverDeviceListCore(cancellationToken).ConfigureAwait(false);
			count = discoveredDevices.Count;

			return discoveredDevices;
		}
		finally
		{
			sw.Stop();

			if (_lastDiscoveredDevicesCount != count)
			{
				_logger.Debug(() => $"[{sw.Elapsed}] Discovered {count} {_connectionType} devices.");
				_lastDiscoveredDevicesCount = count;
			}
		}
	}

	private async Task InfiniteDiscovering(CancellationToken cancellationToken)
	{
		// Guards against two loops running at once even if two token sources were installed.
		if (!_semaphore.TryWait())
		{
			_logger.Warn("InfiniteDiscovering already running.");
			return;
		}

		try
		{
			// Stops here when Stop arrived before the loop began, so OnStart is never sent.
			cancellationToken.ThrowIfCancellationRequested();
			OnStart();

			while (!cancellationToken.IsCancellationRequested)
			{
				var savedDevices = await DiscoverDeviceList(cancellationToken).ConfigureAwait(false);
				cancellationToken.ThrowIfCancellationRequested();

				HashSet<DiscoveredDevice> removedDevices;
				HashSet<DiscoveredDevice> arrivedDevices;
				HashSet<DiscoveredDevice> unchangedDevices;

				// Example: active {A,B} and found {B,C} give removed {A} and arrived {C}; active
				// becomes {B} and unchanged is {B}. C joins active only after an Ok report.
				lock (_activeDevices)
				{
					removedDevices = new HashSet<DiscoveredDevice>(_activeDevices.Except(savedDevices));
					arrivedDevices = new HashSet<DiscoveredDevice>(savedDevices.Except(_activeDevices));

					_activeDevices.ExceptWith(removedDevices);

					unchangedDevices = new HashSet<DiscoveredDevice>(_activeDevices.Except(arrivedDevices));
				}

				foreach (var device in removedDevices)
				{
					Send(new PortChangedEventArgs(device, PortState.Removed, _connectionType));
					_logger.Debug(() => $"Address {device} removed.");
				}

				foreach (var device in arrivedDevices)
				{
					// Devices are checked one at a time, each blocking until it gets a report.
					CheckArrivedDevice(device, cancellationToken);
				}

				foreach (var device in unchangedDevices)
				{
					CheckDevice(device, PortState.Unchanged, cancellationToken);
				}

				// Cancelling during the delay raises TaskCanceledException, which is logged as an
				// ordinary cancellation.
				await Task.Delay(WaitBetweenDiscoveringMs, cancellationToken);

				if (!IsEnabled())
				{
					_logger.Info($"{_connectionType} discovery service is disabled, forcing to cancel...");
					// Thrown so that a service disabled at run time leaves through the same
					// cancellation path.
					throw new TaskCanceledException();
				}
			}
		}
		catch (TaskCanceledException)
		{
			_logger.Info($"{_connectionType} discovery service: device scan has been cancelled.");
		}
		catch (Exception ex)
		{
			_logger.Error(ex, $"{_connectionType} discovery service: an unexpected exception has occurred.");
		}
		finally
		{
			// Clearing the active set means the next run reports every found device as arrived.
			OnStop();
			_semaphore.Release();

			_logger.Debug(() => $"{_connectionType} discovery service: device scan was completed.");
		}
	}

	protected virtual void OnStart()
	{
		Send(new PortChangedEventArgs(DiscoveredDevice.NoDevice, PortState.Init, _connectionType));
	}

	protected virtual void OnStop()
	{
		lock (_activeDevices)
		{
			_activeDevices.Clear();
		}

		Stop();
	}

	protected abstract Task<HashSet<DiscoveredDevice>> DiscoverDeviceListCore(CancellationToken cancellationToken);

	private void CheckArrivedDevice(DiscoveredDevice device, CancellationToken ct)
	{
		lock (_activeDevices)
		{
			if (_activeDevices.Contains(device))
			{
				return;
			}
		}

		CheckDevice(device, PortState.Arrived, ct);
	}

	private void CheckDevice(DiscoveredDevice device, PortState portState, CancellationToken ct)
	{
		var sw = Stopwatch.StartNew();

		_logger.Debug(() => $"({_connectionType}) Next address: {device}.");
		var tcs = new TaskCompletionSource<bool>();
		// The pending source is published before Send, so a handler that reports validity inside
		// Send can complete it.
		_deviceCheckCompletionSource = tcs;

		Send(new PortChangedEventArgs(device, portState, _connectionType));

		// Blocks the loop's thread until any Ok or Invalid report for this connection type arrives
		// or the token is cancelled.
		tcs.Task.Wait(ct);
		_deviceCheckCompletionSource = null;

		sw.Stop();
		_logger.Info($"[{sw.Elapsed}] Checked {portState} device: {device}.");
	}

	public void NotifyPortValidity(PortEventArgs e)
	{
		switch (e.Type)
		{
			case PortEventType.Ok:
				OnOkAddress(e);
				break;

			case PortEventType.Invalid:
				OnInvalidAddress(e);
				break;
		}
	}

	private void OnOkAddress(PortEventArgs e)
	{
		// Reports for other connection types are ignored, so they neither change this set nor
		// release this service's pending check.
		if (e.ConnectionType != _connectionType)
		{
			return;
		}

		_logger.Info($"Good address reported: {e.DiscoveredDevice}");

		bool isAdded;
		lock (_activeDevices)
		{
			isAdded = _activeDevices.Add(e.DiscoveredDevice);
		}

		if (isAdded)
		{
			_logger.Info($"Address added to active devices: {e.DiscoveredDevice}");
		}

		// Completes whichever check is pending without matching the device; TrySetResult tolerates
		// repeated reports for one check.
		_deviceCheckCompletionSource?.TrySetResult(true);
	}

	private void OnInvalidAddress(PortEventArgs e)
	{
		if (e.ConnectionType != _connectionType)
		{
			return;
		}

		_logger.Info($"Invalid address reported: {e.DiscoveredDevice}");

		bool isRemoved;
		lock (_activeDevices)
		{
			isRemoved = _activeDevices.Remove(e.DiscoveredDevice);
		}

		if (isRemoved)
		{
			_logger.Info($"Invalid address removed: {e.DiscoveredDevice}");
		}

		_deviceCheckCompletionSource?.TrySetResult(true);
	}
}
