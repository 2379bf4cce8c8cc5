/*
 * Internal source that hands its contents out as a double array.
 */
namespace Extreme;
internal interface IDoubleArraySource
{
	double[] ToArray();
}
