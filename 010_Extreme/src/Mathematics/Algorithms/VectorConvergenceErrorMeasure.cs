/*
 * Componentwise is obsolete and holds 1 while Elementwise holds 2, so the two compare unequal.
 */
using System;
namespace Extreme.Mathematics.Algorithms;
public enum VectorConvergenceErrorMeasure
{
	Norm,
	[Obsolete("Use the Elementwise value instead.")]
	Componentwise,
	Elementwise
}
