/*
 * Four matrix storage formats: delimited text, fixed-width text, and two named formats, numbered 0
 * to 3.
 */
namespace Extreme.Mathematics.LinearAlgebra.IO;
public enum MatrixStorageFormat
{
	DelimitedText,
	FixedWidthText,
	MatrixMarket,
	Matlab
}
