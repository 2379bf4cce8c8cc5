using System.Linq;

namespace LorsaLix.Dtos
{
    /// <summary>
    /// Lookup set for IProperty object
    /// </summary>
    public interface IPropertyWithKey
    {
        /// <summary>Identification key</summary>
        string Key { get; }
        /// <summary>
        /// Identifier of the object
        /// </summary>
        int Id { get; }
    }
}
