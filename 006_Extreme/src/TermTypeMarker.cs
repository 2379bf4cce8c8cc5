/*
 * Empty generic class; its only content is the type parameter T.
 */
namespace Extreme
{
    internal class TermTypeMarker<T>
    {
    }
}
