using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Interface implemented by mathematical objects that are capable of storing data
    /// in distributed memory.
    /// </summary>
    public interface IDistributed:IDisposable
    {
        /// <summary>
        /// Data location.
        /// </summary>
        DistributedDataLocation DataLocation { get; }
        /// <summary>
        /// Distributes local data.
        /// </summary>
        void Distribute();
        /// <summary>
        /// Gathers data from distributed memory to local memory.
        /// </summary>
        void Gather();
        /// <summary>
        /// Indicates whether the distributed data is current.
        /// </summary>
        bool IsDistributedDataCurrent { get; }
        /// <summary>
        /// Indicates whether the local data is current.
        /// </summary>
        bool IsLocalDataCurrent { get; }
        /// <summary>
        /// Creates a distributed local copy of data.
        /// </summary>
        void CreateDistributedCopy();
        /// <summary>
        /// Destroys the local distributed copy of data.
        /// </summary>
        void DestroyDistributedCopy();
        /// <summary>
        /// Creates a local copy of data.
        /// </summary>
        void CreateLocalCopy();
        /// <summary>
        /// Destroys the local copy of data.
        /// </summary>
        void DestroyLocalCopy();
    }
}
