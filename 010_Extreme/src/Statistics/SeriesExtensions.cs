/*
 * Holds a private helper that returns the vector's first index key as a string, or false with null
 * when the vector has no index.
 */
using System;

using Extreme.Collections;

namespace Extreme.Statistics {
  using C = Mathematics.Generic.Vector<double>;
  /// <summary>
  /// Provides extension methods for time series.
  /// </summary>
  public static partial class SeriesExtensions {
    private static bool TryGetFirstKey(this IVector vector, out string propertyName) {
      propertyName = null;
      IIndex index = vector.Index;
      if (index == null)
        return false;
      propertyName = index[0].ToString();
      return true;
    }
  }
}
