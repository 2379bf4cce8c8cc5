/*
 * Internal wrapper exposing a single readable and writable Value of type T.
 */
namespace Extreme;
internal interface IValueHolder<T>
{
	T Value
	{
		get;
		set;
	}
}
