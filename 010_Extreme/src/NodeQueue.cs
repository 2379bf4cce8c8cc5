/*
 * Abstract node container whose AddChildren branches a node into the queue and whose enumerator
 * drains it through TryTake.
 */
using System.Collections.Generic;

namespace Extreme
{
    internal abstract class NodeQueue<TNode> : IEnumerable<TNode> where TNode : BranchNode
    {
        bool solutionFound;

        public abstract void Add(TNode node);
        public abstract bool TryTake(out TNode node);
        public abstract int Count { get; }

        public virtual void AddChildren(BranchNode node)
        {
            IEnumerable<BranchNode> children = node.Branch();
            // The cast in foreach throws InvalidCastException for any child that is not a TNode.
            foreach (TNode child in children) Add(child);
        }

        /// <summary>
        /// Does nothing by default.
        /// </summary>
        public virtual void Prune(double bound)
        {
        }

        public bool SolutionFound { get { return solutionFound; } set { solutionFound = value; } }

        /// <summary>
        /// Enumerating removes every node it yields, so the queue is empty once the loop ends.
        /// </summary>
        public IEnumerator<TNode> GetEnumerator()
        {
            TNode node = null;
            while (TryTake(out node))
            {
                yield return node;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
