/*
 * First and Second fall inside LowMask 0xF, while HighFirst and HighSecond use bits 8 and 9
 * outside it.
 */
using System;
namespace Extreme;
[Flags]
internal enum InternalFlags
{
	None = 0x0,
	First = 0x1,
	Second = 0x2,
	LowMask = 0xF,
	HighFirst = 0x100,
	HighSecond = 0x200
}
