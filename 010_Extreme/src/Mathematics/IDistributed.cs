/*
 * Disposable data that can be kept locally, distributed, or both. Flags tell which copy is
 * current, and calls move data between the copies or create and destroy each one.
 */
using System;
namespace Extreme.Mathematics;
public interface IDistributed : IDisposable
{
	DistributedDataLocation DataLocation
	{
		get;
	}

	bool IsDistributedDataCurrent
	{
		get;
	}

	bool IsLocalDataCurrent
	{
		get;
	}

	void Distribute();

	void Gather();

	void CreateDistributedCopy();

	void DestroyDistributedCopy();

	void CreateLocalCopy();

	void DestroyLocalCopy();
}
