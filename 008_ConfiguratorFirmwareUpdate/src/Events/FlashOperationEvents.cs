/*
 * Single hub for flash notifications. Started and Finished bracket a whole run. Notification
 * carries per-state start, progress, completed, failed and error arguments.
 */
using System;

using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Events;

public sealed class FlashOperationEvents
{
    public event EventHandler Started;

    public event EventHandler Finished;

    public event EventHandler<FlashOperationEventArgs> Notification;

    public void RaiseStarted() => Started?.Invoke(this, EventArgs.Empty);

    public void RaiseFinished() => Finished?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Each Raise method builds a fresh argument and does nothing when no handler is attached, so
    /// raising with no subscribers is harmless.
    /// </summary>
    public void RaiseError(FlashOperationState state, Exception exception) => Notification?.Invoke(this, new FlashOperationErrorEventArgs(state, exception));

    public void RaiseProgress(FlashOperationState state, int index, int count) => Notification?.Invoke(this, new FlashOperationProgressEventArgs(state, index, count));

    public void RaiseStart(FlashOperationState state) => Notification?.Invoke(this, new FlashOperationStartEventArgs(state));

    public void RaiseCompleted(FlashOperationState state) => Notification?.Invoke(this, new FlashOperationCompletedEventArgs(state));

    public void RaiseFailed(FlashOperationState state) => Notification?.Invoke(this, new FlashOperationFailedEventArgs(state));
}
