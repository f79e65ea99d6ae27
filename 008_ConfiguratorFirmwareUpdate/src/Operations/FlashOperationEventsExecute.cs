/*
 * Wraps one flash step in state notifications: Start is raised first, then Completed or Failed
 * according to the returned bool. Any exception is reported as Error and turned into false, so
 * callers never see it thrown. The generic overload hands a parameter to the step, which lets
 * callers pass static lambdas with no captured state.
 */
using System;
using System.Threading.Tasks;

using Configurator.Firmware.Update.Events;

namespace Configurator.Firmware.Update.Operations;

internal static class FlashOperationEventsExecute
{
    public static async Task<bool> Execute(this FlashOperationEvents events, FlashOperationState state, Func<Task<bool>> execute)
    {
        events.RaiseStart(state);
        try
        {
            var success = await execute();
            if (success)
            {
                events.RaiseCompleted(state);
            }
            else
            {
                events.RaiseFailed(state);
            }

            return success;
        }
        catch (Exception ex)
        {
            events.RaiseError(state, ex);

            return false;
        }
    }

    public static async Task<bool> Execute<T>(this FlashOperationEvents events, FlashOperationState state, Func<T, Task<bool>> execute, T parameters)
    {
        events.RaiseStart(state);
        try
        {
            var success = await execute(parameters);
            if (success)
            {
                events.RaiseCompleted(state);
            }
            else
            {
                events.RaiseFailed(state);
            }

            return success;
        }
        catch (Exception ex)
        {
            events.RaiseError(state, ex);

            return false;
        }
    }
}
