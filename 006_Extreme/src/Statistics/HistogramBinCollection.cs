using System.Collections.Generic;

namespace Extreme.Statistics
{
    /// <summary>
    /// A collection of <see cref="HistogramBin"/> objects.
    /// </summary>
    public struct HistogramBinCollection : System.Collections.IEnumerable
    {
        Histogram data;
        internal HistogramBinCollection(Histogram histogram)
        {
            this.data = histogram;
        }


        #region Nested Types

        /// <summary>
        /// Bins are created lazily from their index; the enumeration sees the live histogram
        /// values.
        /// </summary>
        class BinEnumerator : System.Collections.IEnumerator
        {
            Histogram data;
            int index;

            public BinEnumerator(Histogram histogram)
            {
                data = histogram;
                index = -1;
            }

            #region IEnumerator Members

            public void Reset()
            {
                index = -1;
            }

            public bool MoveNext()
            {
                // Stops at the last index, so index never reaches values.Length and the Empty
                // branch in Current cannot be hit through MoveNext.
                if (index + 1 == data.values.Length)
                {
                    return false;
                }
                else
                {
                    index++;
                    return true;
                }
            }

            public object Current
            {
                get 
                {
                    if (index == data.values.Length)
                    {
                        return HistogramBin.Empty;
                    }
                    // Reading Current before the first MoveNext passes index -1 along to
                    // HistogramBin unchecked.
                    return new HistogramBin(data, index);
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Gets the <see cref="HistogramBin">histogram bin</see> with a specified zero-based index.
        /// </summary>
        /// <param name="index">A zero-based index.</param>
        /// <returns>The <see cref="HistogramBin">histogram bin</see> with the specified index.</returns>
        public HistogramBin this[int index]
        {
            get
            {
                if (index < 0 || index >= this.data.values.Length)
                {
                    ThrowException.ArgumentOutOfRange("index");
                }
                return new HistogramBin(this.data, index);
            }
        }
        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return this.data.values.Length;
            }
        }

        #region IEnumerable Members
        /// <summary>
        /// Returns an enumerator that enumerates the items in the collection.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return new BinEnumerator(data);
        }
        #endregion
    }
}
