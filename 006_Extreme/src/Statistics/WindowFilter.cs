/*
 * Keeps a window of at most windowLength positions ending at a given index, moving the inherited
 * Filter bounds each time SetIndex is called.
 */
using System;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a window filter.
    /// </summary>
    public class WindowFilter : Filter
    {
        internal void SetIndex(int index)
        {
            this.Length = index;
            // Clamped at zero so early indexes get a shorter window: with a window of 5, index 3
            // gives start 0 and index 12 gives start 7.
            this.StartIndex = Math.Max(0, index - windowLength);
            this.EndIndex = index;
        }
        private int windowLength;
        private int maxUnfilteredLength = int.MaxValue;

        public WindowFilter(int length)
            : base(length, 0, length)
        {
            this.windowLength = length;

        }

        public WindowFilter(int length, int maxUnfilteredLength)
            : base(length, 0, length)
        {
            this.windowLength = length;
            this.maxUnfilteredLength = maxUnfilteredLength;
        }
    }
}
