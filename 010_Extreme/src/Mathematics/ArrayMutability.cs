/*
 * Nested masks where each level's bits contain the previous level's, from Immutable 0x10000 up to
 * MutableSize 0xF0000.
 */
using System;
namespace Extreme.Mathematics;
[Flags]
public enum ArrayMutability
{
	Immutable = 0x10000,
	MutableValues = 0x30000,
	MutableStructure = 0x70000,
	MutableSize = 0xF0000
}
