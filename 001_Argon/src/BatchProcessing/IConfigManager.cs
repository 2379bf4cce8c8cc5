/*
 * Declares three read-write true/false flags that an implementing entry exposes: whether it is
 * new, marked for deletion, or imported from a template.
 */
using System;

namespace Argon.BatchProcessing
{
    public interface IConfigManager
    {
        Boolean NewEntry
        {
            get;
            set;
        }

        Boolean MarkedForDeletion
        {
            get;
            set;
        }

        Boolean ImportedFromTemplate
        {
            get;
            set;
        }
    }
}
