/*
 * Exposes the assembly's fixed release date as one shared static value.
 */
using System;

internal static class AssemblyParameters
{
    public static readonly DateTime ReleaseDate = new DateTime(2024, 8, 14);
}
