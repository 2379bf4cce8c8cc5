/*
 * Where distributed data lives; this type is separate from
 * Extreme.Mathematics.DistributedDataLocation, though it has the same members.
 */
namespace Extreme.Mathematics.Distributed;
public enum DistributedDataLocation
{
	Local,
	Distributed,
	CoDistributed
}
