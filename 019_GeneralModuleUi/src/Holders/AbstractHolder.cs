using System.Collections.Concurrent;

namespace GeneralModuleUi.Holders;

/// <summary>
/// Thread-safe store of one controller per key; reading a missing key gives default instead of
/// throwing.
/// </summary>
public abstract class AbstractHolder<TKey, TValue> : IHolder<TKey, TValue>
{
	/// <summary>
	/// Register uses IDictionary.Add, so registering the same key twice throws instead of
	/// replacing.
	/// </summary>
	private readonly IDictionary<TKey, TValue> _electronicsProducts = new ConcurrentDictionary<TKey, TValue>();

	/// <summary>
	/// Project or Widget specific controller held under the given key
	/// </summary>
	/// <param name="electronicId"></param>
	/// <returns></returns>
	public TValue Get(TKey electronicId)
		=> _electronicsProducts.ContainsKey(electronicId)
			? _electronicsProducts[electronicId]
			: default;

	public IList<TValue> GetAll() => _electronicsProducts.Values.ToList();

	/// <summary>
	/// Removes the held specific controller of the given key.
	/// </summary>
	/// <param name="electronicId"></param>
	public void Unregister(TKey electronicId)
	{
		// Unregistering an absent key does nothing.
		if (_electronicsProducts.ContainsKey(electronicId))
		{
			_electronicsProducts.Remove(electronicId);
		}
	}

	public void UnregisterAll() => _electronicsProducts.Clear();

	/// <summary>
	/// Registers a specific controller which represents a controller for actual widget
	/// </summary>
	/// <param name="electronicId"></param>
	/// <param name="specificController"></param>
	public void Register(TKey electronicId, TValue specificController)
		=> _electronicsProducts.Add(electronicId, specificController);
}
