/*
 * Holds a device file's size and its timestamp in Unix seconds, converting the timestamp to a
 * local or UTC DateTime each time it is read.
 */
using System;

namespace Configurator.Shared.Communication
{
    public class DeviceFileInfo
    {
        public DeviceFileInfo(int timeStamp, int fileSize)
        {
            TimeStamp = timeStamp;
            FileSize = fileSize;
        }

        public int TimeStamp { get; set; }

        public int FileSize { get; set; }

        /// <summary>
        /// Only both fields at zero count as empty; a zero timestamp with a nonzero size does not.
        /// </summary>
        public bool IsEmpty => TimeStamp == 0 && FileSize == 0;

        public string FileName { get; set; }

        /// <summary>
        /// Recomputed on every read, so the result follows the machine's current time zone.
        /// </summary>
        public DateTime LocalTimeStamp => DateTimeOffset.FromUnixTimeSeconds(TimeStamp).LocalDateTime;

        public DateTime UtcTimeStamp => DateTimeOffset.FromUnixTimeSeconds(TimeStamp).UtcDateTime;
    }
}
