/*
 * Declares a contract for objects exposing one settable development flag.
 */
namespace LorsaLix.Holders
{
    public interface IDevelopmentHolder
    {
        bool IsDevelopment { get; set; }
    }
}
