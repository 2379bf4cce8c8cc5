/*
 * Running state that takes inputs in and out through paired Add/Remove and
 * AddMissing/RemoveMissing calls; the result is read from CurrentValue and HasValue.
 */
namespace Extreme.DataAnalysis;
public interface IAccumulator<T, U>
{
	U CurrentValue
	{
		get;
	}

	bool HasValue
	{
		get;
	}

	void Reset();

	void Add(T value);

	void Remove(T value);

	void AddMissing();

	void RemoveMissing();
}
