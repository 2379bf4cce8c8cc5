/*
 * Defines an internal attribute and tags this assembly with it, passing a name string.
 */
using System;

using Extreme;

[assembly: AssemblyInfoAttribute("Extreme.Numerics.SinglePrecision")]

namespace Extreme
{
    internal class AssemblyInfoAttribute : Attribute
    {
        /// <summary>
        /// The constructor keeps no state; the string argument is not stored.
        /// </summary>
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
