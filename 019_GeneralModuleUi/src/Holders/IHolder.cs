/*
 * Keyed registry contract: register, fetch one value or all values, and unregister one key or
 * every key.
 */
using System.Collections.Generic;

namespace GeneralModuleUi.Holders
{
    public interface IHolder<in TKey, TValue>
    {
        TValue Get(TKey electronicId);
        IList<TValue> GetAll();
        void Unregister(TKey electronicId);
        void UnregisterAll();
        void Register(TKey electronicId, TValue specificController);
    }
}
