/*
 * Full and General share 8, and each other structure takes a distinct single bit.
 */
namespace Extreme.Mathematics;
public enum MatrixStructure
{
	Full = 8,
	Symmetric = 0x10,
	Hermitian = 0x20,
	SkewSymmetric = 0x80,
	LowerTriangular = 2,
	UpperTriangular = 1,
	Diagonal = 4,
	General = 8
}
