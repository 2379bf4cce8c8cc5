/*
 * Base class for sparse vectors that keeps a running count of nonzero entries in elementCount.
 * Subclasses adjust that count through IncrementNonzeroCount and may override NonzeroCount or
 * Compact.
 */
namespace Extreme.Mathematics.LinearAlgebra.Sparse {
	[System.Diagnostics.DebuggerDisplay("{GetType().Name}, Length={Length}, {NonzeroCount} nonzero")]
	public abstract class SparseVector : Vector {
		internal int elementCount;

		public abstract SparseGeneralVector ToSparseGeneralVector();

		protected SparseVector(int length) :
			base(length) {
		}

		public virtual int NonzeroCount {
			get { return elementCount; }
		}

		/// <summary>
		/// A negative increment lowers the count.
		/// </summary>
		protected void IncrementNonzeroCount(int increment) {
			elementCount += increment;
		}

		public virtual void Compact() {
		}

		public override bool IsComponentWritable(int index) {
			return true;
		}
	}
}
