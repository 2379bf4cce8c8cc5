namespace Extreme.Mathematics
{
    /// <summary>
    /// Enumeration of the possible locations of data that are mathematical objects.
    /// </summary>
    public enum DistributedDataLocation
    {
        /// <summary>
        /// Data are stored in local memory
        /// </summary>
        Local,
        /// <summary>
        /// Data are stored in distributed memory.
        /// </summary>
        Distributed,
        /// <summary>
        /// Data are stored in both local and distributed memory.
        /// </summary>
        CoDistributed
    }
}
