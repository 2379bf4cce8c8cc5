/*
 * Reorders in place, either by a whole Permutation or by swapping two positions.
 */
namespace Extreme.Mathematics;
public interface IPermutable
{
	void PermuteInPlace(Permutation p);

	void Swap(int index1, int index2);
}
