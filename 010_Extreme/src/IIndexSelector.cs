/*
 * Internal contract that returns an int array of indexes chosen from three PI arguments.
 */
namespace Extreme;
internal interface IIndexSelector
{
	int[] SelectIndexes(PI first, PI second, PI third);
}
