// Stands in for the Prism.Ioc namespace (Prism.Core): the repo imports it but uses none of its types.
namespace Prism.Ioc
{
    internal static class NamespaceHolder
    {
    }
}
