/*
 * Internal contract to store a value into a T array and load it back.
 */
namespace Extreme;
internal interface IArrayValueHandler<T>
{
	void Store(T[] values, T value);

	T Load(T[] values);
}
