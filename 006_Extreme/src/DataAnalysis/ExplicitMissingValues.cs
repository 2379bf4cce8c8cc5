/*
 * Adds a fixed missing-value label and value to an ExplicitDependency. It also holds a set of
 * missing values and an array of missing positions, both of which only code in the same assembly
 * can assign.
 */
namespace Extreme.DataAnalysis
{
    partial class ExplicitMissingValues<T1> : ExplicitDependency<T1>
    {
        private readonly string missingValueLabel;
        private readonly T1 missingValue;
        private int[] missingIndices;

        public ExplicitMissingValues(IIndex rows, IIndex columns, string mvl, T1 mv)
            : base(rows, columns)
        {
            this.missingValueLabel = mvl;
            this.missingValue = mv;
        }

        /// <summary>
        /// Because of this override, the inherited WithMissingValue compares against the stored
        /// value rather than the element type's default.
        /// </summary>
        public override T1 MissingValue
        {
            get { return missingValue; }
        }

        public override string MissingValueLabel
        {
            get { return missingValueLabel; }
        }

        public MissingValueSet<T1> MissingValues
        {
            get { return missingValues; }
            internal set { missingValues = value; }
        }

        public int[] MissingIndices
        {
            get { return missingIndices; }
            internal set { missingIndices = value; }
        }
    }
}
