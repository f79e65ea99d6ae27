/*
 * Times a block of code from construction to disposal and reports the start and the finish with
 * elapsed time through the caller's log action. Each instance takes a process-wide sequence
 * number, so both lines of one block carry the same tag and can be paired. Children share the
 * parent's log action and are indented by a tab.
 */
using System;
using System.Threading;
using EnsureThat;

namespace Configurator.Shared.Profiling
{
    public class Chronometer : IDisposable
    {
        /// <summary>
        /// Shared by all instances; incremented atomically so concurrent constructions never get
        /// the same number.
        /// </summary>
        private static int SequenceNumber;

        private readonly string _blockName;

        private readonly Action<string> _logAction;

        private readonly int _uniqueSequenceNumber;

        private readonly DateTime _startTime;

        public Chronometer(string blockName, Action<string> logAction)
        {
            _blockName = EnsureArg.IsNotEmpty(blockName, paramName: nameof(blockName));
            _logAction = EnsureArg.IsNotNull(logAction, paramName: nameof(logAction));

            _uniqueSequenceNumber = Interlocked.Increment(ref SequenceNumber);

            _logAction($"{_blockName} [{_uniqueSequenceNumber}] started.");
            // Captured after the start message, so time spent logging that message is not counted.
            _startTime = DateTime.Now;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Wall-clock difference, e.g. start 10:00:00 and dispose 10:00:02 logs 00:00:02.
                var totaltime = DateTime.Now - _startTime;
                _logAction($"{_blockName} [{_uniqueSequenceNumber}] finished, took {totaltime}.");
            }
        }

        public Chronometer CreateChild(string blockName)
        {
            // A child is a separate instance with its own sequence number; nesting shows only
            // through the leading tab.
            return new Chronometer($"\t{blockName}", _logAction);
        }
    }
}
