using System;
using Extreme.Statistics;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Provides a base class for transformations of the category levels in a categorical variable.
    /// </summary>
    [Serializable]
    public abstract class CategoricalEncoding
    {
        #region Private fields

        private IIndex categoryIndex;
        /// <summary>
        /// Lazily filled cache. Slots 0 to Count - 1 hold full-rank encodings, and reduced-rank
        /// encoding i is stored at slot Count + i.
        /// </summary>
        private Index<double>[] columns;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoricalEncoding"/> class.
        /// </summary>
        /// <param name="categoryIndex">The index of category levels.</param>
        protected CategoricalEncoding(IIndex categoryIndex)
        {
            this.categoryIndex = categoryIndex;
            // Sized 2 * Count + 1, which leaves room for both the full-rank and reduced-rank
            // blocks.
            columns = new Index<double>[2 * categoryIndex.Count + 1];
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Creates a new categorical encoding scheme with indicator variables for the levels.
        /// The level with the specified index is excluded and serves as the reference level.
        /// </summary>
        /// <param name="categoryIndex">The category levels.</param>
        /// <param name="referenceLevel">The index of the reference level.</param>
        /// <returns>A <see cref="CategoricalEncoding"/> object.</returns>
        public static CategoricalEncoding Dummy(IIndex categoryIndex, int referenceLevel = 0)
        {
            return new DummyCategoricalEncoding(categoryIndex, referenceLevel);
        }

        /// <summary>
        /// Creates a new categorical encoding scheme that contrasts each level with the last level,
        /// which serves as the reference level.
        /// </summary>
        /// <param name="categoryIndex">The category levels.</param>
        /// <returns>A <see cref="CategoricalEncoding"/> object.</returns>
        public static CategoricalEncoding Deviance(IIndex categoryIndex)
        {
            // No reference level is passed, so the default of -1 makes the last level the
            // reference.
            return new DevianceCategoricalEncoding(categoryIndex);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns a full rank encoding of one level.
        /// </summary>
        /// <param name="index">The zero-based level index.</param>
        public Index<double> GetFullRankEncoding(int index)
        {
            Check.InRange(index, 0, categoryIndex.Count, "index");
            var result = columns[index];
            // Each encoding is built on first use and then reused. There is no locking, so
            // concurrent first calls may each build it.
            if (result == null)
                columns[index] = result = GetFullRankEncodingCore(index);
            return result;
        }

        /// <summary>
        /// Returns a reduced rank encoding of one level.
        /// </summary>
        /// <param name="index">The zero-based level index excluding the reference level.</param>
        public Index<double> GetReducedRankEncoding(int index)
        {
            Check.InRange(index, 0, categoryIndex.Count - 1, "index");
            // Reduced-rank entries sit after the full-rank block, offset by Count.
            var result = columns[categoryIndex.Count + index];
            if (result == null)
                columns[categoryIndex.Count + index] = result = GetReducedRankEncodingCore(index);
            return result;
        }

        /// <summary>
        /// Returns a human readable representation of a category level.
        /// </summary>
        /// <param name="levelIndex">The zero-based category level index.</param>
        /// <param name="fullRank">A value indicating whether the full rank or reduced rank encoding is to be used.</param>
        public virtual string GetLevelString(int levelIndex, bool fullRank)
        {
            return levelIndex.ToString();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns a full rank encoding of one level.
        /// </summary>
        /// <param name="index">The zero-based level index.</param>
        protected abstract Index<double> GetFullRankEncodingCore(int index);

        /// <summary>
        /// Returns a reduced rank encoding of one level.
        /// </summary>
        /// <param name="index">The zero-based level index excluding the reference level.</param>
        protected abstract Index<double> GetReducedRankEncodingCore(int index);

        #endregion

        #region DummyCategoricalEncoding

        class DummyCategoricalEncoding : CategoricalEncoding
        {
            private int referenceLevel;

            public DummyCategoricalEncoding(IIndex categoryIndex, int referenceLevel = -1)
                : base(categoryIndex)
            {
                // A negative value counts from the end. For example, with 4 levels, -1 becomes 3.
                // Dummy passes 0 by default, which makes the first level the reference.
                this.referenceLevel = referenceLevel < 0 ? categoryIndex.Length + referenceLevel : referenceLevel;

                Check.InRange(this.referenceLevel, 0, categoryIndex.Length, "referenceLevel");
            }
            protected override Index<double> GetFullRankEncodingCore(int index)
            {
                var values = new double[categoryIndex.Length];
                // One-hot encoding. For example, 4 levels and index 2 give [0, 0, 1, 0].
                values[index] = 1;
                return Index.Create(values);
            }

            protected override Index<double> GetReducedRankEncodingCore(int index)
            {
                var values = new double[categoryIndex.Length];
                // Reduced-rank indices skip the reference level. For example, with reference 1,
                // indices 0, 1, 2 map to levels 0, 2, 3.
                if (index >= referenceLevel)
                    index++;
                values[index] = 1;
                return Index.Create(values);
            }

            public override string GetLevelString(int levelIndex, bool fullRank)
            {
                if (!fullRank)
                {
                    // Applies the same skip over the reference so the label matches
                    // GetReducedRankEncodingCore.
                    if (levelIndex >= referenceLevel)
                        levelIndex++;
                }
                return categoryIndex[levelIndex].ToString();
            }
        }
        #endregion

        #region MeanCategoricalEncoding

        class MeanCategoricalEncoding : CategoricalEncoding
        {
            private int referenceLevel;

            public MeanCategoricalEncoding(IIndex categoryIndex, int referenceLevel = -1)
                : base(categoryIndex)
            {
                this.referenceLevel = referenceLevel < 0 ? categoryIndex.Length + referenceLevel : referenceLevel;

                Check.InRange(this.referenceLevel, 0, categoryIndex.Length, "referenceLevel");
            }
            protected override Index<double> GetFullRankEncodingCore(int index)
            {
                var values = new double[categoryIndex.Length];
                // For example, 4 levels give y = 0.25, and index 2 with reference 3 gives [0, 0,
                // 0.75, -0.25]. The reference level itself is encoded as all ones.
                double y = 1.0 / categoryIndex.Length;
                if (index == referenceLevel)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = 1;
                    }
                }
                else
                {
                    values[index] = (categoryIndex.Length - 1) * y;
                    values[referenceLevel] = -y;
                }
                return Index.Create(values);
            }

            protected override Index<double> GetReducedRankEncodingCore(int index)
            {
                var values = new double[categoryIndex.Length];
                double y = 1.0 / categoryIndex.Length;
                if (index >= referenceLevel)
                    index++;
                // Same weights as the full-rank case after skipping the reference. For example,
                // with 3 levels, reference 0 and index 0, the result is [-1/3, 2/3, 0].
                values[index] = (categoryIndex.Length - 1) * y;
                values[referenceLevel] = -y;
                return Index.Create(values);
            }
        }
        #endregion

        #region DevianceCategoricalEncoding

        class DevianceCategoricalEncoding : CategoricalEncoding
        {
            private int referenceLevel;

            public DevianceCategoricalEncoding(IIndex categoryIndex, int referenceLevel = -1)
                : base(categoryIndex)
            {
                this.referenceLevel = referenceLevel < 0 ? categoryIndex.Length + referenceLevel : referenceLevel;

                Check.InRange(this.referenceLevel, 0, categoryIndex.Length, "referenceLevel");
            }
            protected override Index<double> GetFullRankEncodingCore(int index)
            {
                var values = new double[categoryIndex.Length];
                if (index == referenceLevel)
                {
                    // The reference level on its own is encoded as a single 1 at its own position.
                    values[index] = 1;
                }
                else
                {
                    values[index] = 1;
                    // Contrast against the reference. For example, 3 levels, reference 2 and index
                    // 0 give [1, 0, -1].
                    values[referenceLevel] = -1;
                }
                return Index.Create(values);
            }

            protected override Index<double> GetReducedRankEncodingCore(int index)
            {
                var values = new double[categoryIndex.Length];
                // Skips the reference so that the reduced-rank indices 0 to Count - 2 cover every
                // other level.
                if (index >= referenceLevel)
                    index++;
                values[index] = 1;
                values[referenceLevel] = -1;
                return Index.Create(values);
            }
        }
        #endregion

    }
}
