/*
 * One flag bit per special bin, so several combine with |; None is 0.
 */
using System;
namespace Extreme.DataAnalysis;
[Flags]
public enum SpecialBins
{
	None = 0x0,
	BelowMinimum = 0x1,
	AboveMaximum = 0x2,
	OutOfRange = 0x4,
	Missing = 0x8
}
