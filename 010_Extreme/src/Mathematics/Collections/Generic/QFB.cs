/*
 * Enumerates a private copy of a list in shuffled order, so the caller's list keeps its order. The
 * constructor and every Reset reshuffle the copy with the given random source and rewind to before
 * the first item. MoveNext then walks the shuffled copy by index.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Random;
namespace Extreme.Mathematics.Collections.Generic
{
    internal class QFB<T> : System.Collections.Generic.IEnumerator<T>, System.IDisposable, System.Collections.IEnumerator
    {
        private System.Random random;
        private System.Collections.Generic.IList<T> items;
        private int position;
        private int count;
        public QFB(System.Collections.Generic.IList<T> list, System.Random random)
        {
            if (list == null) {
                throw new System.ArgumentNullException("list");
            }
            if (random == null) {
                throw new System.ArgumentNullException("random");
            }
            // The copy is what gets shuffled; the count is fixed here, so later changes to the
            // source list are not seen.
            this.items = new System.Collections.Generic.List<T>(list);
            this.count = this.items.Count;
            this.random = random;
            this.Reset();
        }
        public QFB(System.Collections.Generic.IList<T> list) : this(list, new System.Random())
        { }
        public void Reset() { Shuffler.Shuffle<T>(this.items, this.random); this.position = -1; }
        /// <summary>
        /// Index -1 before the first MoveNext and index count past the end both make the list
        /// indexer throw; the catch tells the two cases apart by the sign of position.
        /// </summary>
        public T Current { get { try { return this.items[this.position]; } catch (System.ArgumentOutOfRangeException) { if (this.position < 0) throw VF.V(); else throw VF.O(); } } }
        object System.Collections.IEnumerator.Current { get { return this.Current; } }
        /// <summary>
        /// Repeated calls keep incrementing past count, and Current then still takes the past-end
        /// branch.
        /// </summary>
        public bool MoveNext() { this.position++; return this.position < this.count; }
        public void Dispose() { }
    }
}
