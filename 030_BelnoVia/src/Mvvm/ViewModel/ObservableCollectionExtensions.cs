using System.Collections.ObjectModel;

namespace BelnoVia.Mvvm.ViewModel
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, so bindings see each addition.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}
