/*
 * NonzeroComponentsWritable and AllComponentsWritable are obsolete aliases equal to
 * NonzeroElementsWritable (1) and AllElementsWritable (2).
 */
using System;
namespace Extreme.Mathematics.LinearAlgebra;
public enum CloningMethod
{
	Exact,
	NonzeroElementsWritable,
	AllElementsWritable,
	ShapeOnly,
	[Obsolete("Use NonzeroElementsWritable instead.")]
	NonzeroComponentsWritable = 1,
	[Obsolete("Use AllElementsWritable instead.")]
	AllComponentsWritable = 2
}
