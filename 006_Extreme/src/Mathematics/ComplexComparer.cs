/*
 * Orders DoubleComplex values by real part first, then imaginary part, for non-generic sorting.
 */
using System;
using System.Collections;

namespace Extreme.Mathematics
{
  /// <summary>
  /// Lexicographic ordering of complex numbers for sorting based on
  /// real and imaginary parts.
  /// </summary>
  internal class ComplexComparer : IComparer
  {
    #region IComparer Members

    int IComparer.Compare(object a, object b)
    {
      // A null argument fails here on GetType. Two non-DoubleComplex objects of the same type pass
      // this check and fail at the cast instead.
      if (a.GetType() != b.GetType())
        throw new InvalidCastException();

      DoubleComplex students1 = (DoubleComplex)a;
      DoubleComplex students2 = (DoubleComplex)b;
      return Compare(students1, students2);
    }

    private static int Compare(DoubleComplex z1, DoubleComplex z2)
    {
      if (z1.Re < z2.Re)
        return -1;
      if (z1.Re > z2.Re)
        return 1;
      // Imaginary parts are only compared when the real parts are neither less nor greater. With
      // NaN parts, every comparison is false, so the method returns 0.
      if (z1.Im < z2.Im)
        return -1;
      if (z1.Im > z2.Im)
        return 1;
      else
        return 0;
    }

    #endregion
  }
}
