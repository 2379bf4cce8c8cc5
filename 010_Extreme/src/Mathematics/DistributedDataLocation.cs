/*
 * Local, Distributed or CoDistributed; IDistributed.DataLocation uses this type, not the one in
 * the Distributed namespace.
 */
namespace Extreme.Mathematics;
public enum DistributedDataLocation
{
	Local,
	Distributed,
	CoDistributed
}
