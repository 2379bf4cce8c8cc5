/*
 * SortedNodeQueue guards its item list with a lock on that list. It starts in state 0, and once
 * the count reaches sortThreshold it sets the comparison once and moves to state 1. TryTake
 * removes the first item.
 */
using System;

namespace Extreme
{
    internal sealed partial class SortedNodeQueue<TNode> : NodeQueue<TNode> where TNode : BranchNode, IComparable<TNode>
    {
        LI<TNode> items;
        int sortThreshold;
        int state;
        Comparison<TNode> comparison;

        public override int Count
        {
            get { return items.Count; }
        }

        public override void Add(TNode node)
        {
            lock (items)
            {
                if (state == 0)
                {
                    // With a threshold of 3, the fourth Add sees a count of 3 and switches.
                    if (items.Count >= sortThreshold)
                    {
                        items.SetComparison(comparison);
                        state = 1;
                    }
                }
                items.Add(node);
            }
        }

        public override bool TryTake(out TNode node)
        {
            lock (items)
            {
                node = null;
                // On empty the out node stays null and false is returned.
                if (items.Count == 0) return false;
                node = items.DeleteFirst();
                return true;
            }
        }
    }
}
