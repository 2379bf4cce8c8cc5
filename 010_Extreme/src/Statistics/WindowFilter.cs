/*
 * A filter covering the last windowLength positions of a sequence, which SetLength moves to the
 * end of a new length.
 */
using System;
namespace Extreme.Statistics
{
	public class WindowFilter : Filter
	{
		private int windowLength;
		private int maxUnfilteredLength = 2147483647;

		public WindowFilter(int length) : base(length, 0, length)
		{
			this.windowLength = length;
		}

		public WindowFilter(int length, int maxUnfilteredLength) : base(length, 0, length)
		{
			this.windowLength = length;
			this.maxUnfilteredLength = maxUnfilteredLength;
		}

		internal void SetLength(int length)
		{
			base.Length = length;
			// For example, a window of 5 with a length of 12 gives positions 7 to 12, and a length
			// of 3 gives 0 to 3.
			base.StartIndex = System.Math.Max(0, length - this.windowLength);
			base.EndIndex = length;
		}
	}
}
