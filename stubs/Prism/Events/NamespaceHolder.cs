// Stands in for the Prism.Events namespace (Prism.Core): the repo imports it but uses none of its types.
namespace Prism.Events
{
    internal static class NamespaceHolder
    {
    }
}
