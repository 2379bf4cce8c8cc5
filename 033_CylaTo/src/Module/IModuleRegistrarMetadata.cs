/*
 * Describes a module by Id and Version; the attribute declares 1 as Version's default for readers
 * of it.
 */
using System;

namespace CylaTo.Module
{
    public interface IModuleRegistrarMetadata
    {
        string Id { get; }

        [System.ComponentModel.DefaultValue(1)]
        Int32 Version { get; }
    }
}
