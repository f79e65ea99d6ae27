/*
 * A Chronometer whose output callback discards every string it receives.
 */
namespace Configurator.Shared.Profiling;

public class TracingChronometer : Chronometer
{
    public TracingChronometer(string blockName)
        : base(blockName, str => { }) { }
}
