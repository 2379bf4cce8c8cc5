/*
 * Two-input accumulator where Add and Remove each take a pair of values, with no missing-value
 * calls.
 */
namespace Extreme.DataAnalysis;
public interface IAccumulator2<T, U, V>
{
	V CurrentValue
	{
		get;
	}

	bool HasValue
	{
		get;
	}

	void Reset();

	void Add(T value1, U value2);

	void Remove(T value1, U value2);
}
