using System.Linq;

namespace LorsaLix.Dtos
{
    /// <summary>
    /// Lookup set for IProperty object
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// Identifier of the object
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Displayed text
        /// </summary>
        string Property { get; }
    }
}
