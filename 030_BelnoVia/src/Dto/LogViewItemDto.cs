/*
 * Carries one log entry for display: timestamp, level, source class and message. The constructor
 * sets all four, and each stays writable.
 */
using System;

namespace BelnoVia.Dto
{
    public class LogViewItemDto
    {
        public DateTime Timestamp { get; set; }
        public string Level { get; set; }
        public string Class { get; set; }
        public string Message { get; set; }

        public LogViewItemDto(DateTime timestamp, string level, string @class, string message)
        {
            Timestamp = timestamp;
            Level = level;
            Class = @class;
            Message = message;
        }
    }
}
