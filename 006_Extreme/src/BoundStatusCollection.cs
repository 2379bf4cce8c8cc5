/*
 * Keeps one bound status per index in a fixed-size array and flips entries between lower- and
 * upper-bounded, either one index at a time or for a list of indices.
 */
using System.Collections.Generic;

namespace Extreme
{
	internal abstract class BoundStatusCollection
	{
		internal BoundStatus[] Statuses;

		public BoundStatusCollection(int size)
		{
			Statuses = new BoundStatus[size];
		}

		public BoundStatus GetStatus(int index)
		{
			return Statuses[index];
		}

		/// <summary>
		/// Unlike Toggle, any status other than LowerBounded becomes LowerBounded here.
		/// </summary>
		internal void ToggleAll(IList<int> indices)
		{
			foreach (int i in indices)
			{
				if (Statuses[i] == BoundStatus.LowerBounded)
				{
					Statuses[i] = BoundStatus.UpperBounded;
				}
				else
				{
					Statuses[i] = BoundStatus.LowerBounded;
				}
			}
		}

		internal void Toggle(int index)
		{
			switch (Statuses[index])
			{
				case BoundStatus.LowerBounded:
					Statuses[index] = BoundStatus.UpperBounded;
					break;
				case BoundStatus.UpperBounded:
					Statuses[index] = BoundStatus.LowerBounded;
					break;
			}
		}
	}
}
