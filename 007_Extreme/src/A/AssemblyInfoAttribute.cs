/*
 * Declares an attribute whose constructor takes a string and discards it.
 */
namespace A
{
    using System;

    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str) { }
    }
}
