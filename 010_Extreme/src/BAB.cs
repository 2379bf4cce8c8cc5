/*
 * Lazily yields length points of a radical-inverse sequence in (0,1) for a prime basis, restarting
 * from zero on each enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Extreme.Mathematics;

namespace Extreme {
  internal class BAB : IEnumerable<double> {
    private const double epsilon = 1e-15;
    private double slice;
    private int length;

    public BAB(int length, int basis) {
      if (length < 0)
        throw new ArgumentOutOfRangeException("length");
      if (!IntegerMath.IsPrime(basis))
        throw new ArgumentOutOfRangeException("basis");

      slice = 1.0 / basis;
      this.length = length;
    }
    public IEnumerator<double> GetEnumerator() {
      var result = 0.0;
      for (var counter = 0; counter < length; counter++) {
        var next = result + slice;
        // Carry case: the loop finds the largest power of slice below 1 - result, keeping the
        // previous power in remainder; in base 2, 0.75 becomes 0.75+0.125+0.25-1 = 0.125.
        if (next > (1 - epsilon)) {
          var temp = slice;
          var remainder = 1.0;
          while (((1.0 - result) - temp) < epsilon) {
            remainder = temp;
            temp = temp * slice;
          }
          result = result + temp + remainder - 1;
        } else
          result = next;
        yield return result;
      }
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }
  }
}
