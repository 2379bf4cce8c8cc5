/*
 * Adds extension methods on a double vector: moving-average overloads that forward with a fixed
 * last argument of 1 or 0, and reference indexing, which checks the base range, averages it and
 * scales the whole vector by one factor.
 */
using System;

namespace Extreme.Statistics {
  using C = Mathematics.Generic.Vector<double>;
  public static partial class SeriesExtensions {
    public static C ExponentialMovingAverage(this C vector, int length) {
      return ExponentialMovingAverage(vector, length, 1);
    }
    public static C WeightedMovingAverage(this C vector, double[] weights) {
      return WeightedMovingAverage(vector, weights, 0);
    }
    public static C WeightedMovingAverage(this C vector,
      Mathematics.Vector weights) {
      return WeightedMovingAverage(vector, weights, 0);
    }
    public static C ReferenceIndex(this C vector, int baseIndex,
      double indexBaseValue) {
      if ((baseIndex < 0) || (baseIndex >= vector.Length))
        throw new ArgumentOutOfRangeException("baseIndex");
      // A single base index is treated as a base range that starts and ends at that index.
      return ReferenceIndex(vector, baseIndex, baseIndex, indexBaseValue);
    }
    public static C ReferenceIndex(this C vector, int baseStartIndex,
      int baseEndIndex, double indexBaseValue) {
      if ((baseStartIndex < 0) || (baseStartIndex >= vector.Length))
        throw new ArgumentOutOfRangeException("baseStartIndex");
      if ((baseEndIndex < 0) || (baseEndIndex >= vector.Length))
        throw new ArgumentOutOfRangeException("baseEndIndex");
      if (baseStartIndex > baseEndIndex)
        throw new ArgumentException(Resources.GetString("upperLessThanLowerBound"));
      double baseAverage = 0.0;
      for (int i = baseStartIndex; i <= baseEndIndex; i++)
        baseAverage += vector[i];
      // The range is inclusive, so start 2 and end 4 divide the sum by 3.
      baseAverage /= baseEndIndex - baseStartIndex + 1;
      // For example, a base average of 50 and indexBaseValue 100 give factor 2, so the base period
      // becomes 100 and every entry doubles.
      double factor = indexBaseValue / baseAverage;
      return C.Multiply(factor, vector);
    }
  }
}
