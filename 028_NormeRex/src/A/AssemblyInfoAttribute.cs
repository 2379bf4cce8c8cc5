/*
 * An attribute whose constructor accepts one string and discards it, keeping no state.
 */
using System;

namespace A;

internal class AssemblyInfoAttribute : Attribute
{
    public AssemblyInfoAttribute(string str)
    {
    }
}
