/*
 * Contract for an object that exposes one readable and writable value of type T.
 */
namespace Extreme
{
	internal interface IValueHolder<T>
	{
		T Value { get; set; }
	}
}
