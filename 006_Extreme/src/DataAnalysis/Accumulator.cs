/*
 * Wraps any IAccumulator behind a single class type and forwards every call unchanged to the
 * accumulator that Z stores.
 */
namespace Extreme.DataAnalysis
{
    public class Accumulator<T, U> : IAccumulator<T, U>
    {
        private IAccumulator<T, U> inner;

        public Accumulator()
        {
        }

        /// <summary>
        /// When A is a struct, assigning it to the interface field boxes a copy. Later calls then
        /// update that copy and never the caller's original value.
        /// </summary>
        internal static Accumulator<T, U> Z<A>(A accumulator) where A : IAccumulator<T, U>
        {
            return new Accumulator<T, U> { inner = accumulator };
        }

        public U CurrentValue
        {
            get { return inner.CurrentValue; }
        }

        public bool HasValue
        {
            get { return inner.HasValue; }
        }

        public void Add(T value)
        {
            inner.Add(value);
        }

        public void AddMissing()
        {
            inner.AddMissing();
        }

        public void Remove(T value)
        {
            inner.Remove(value);
        }

        public void RemoveMissing()
        {
            inner.RemoveMissing();
        }

        public void Reset()
        {
            inner.Reset();
        }
    }
}
