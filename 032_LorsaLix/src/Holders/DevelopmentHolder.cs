/*
 * Holds a settable IsDevelopment flag, exposed through the IDevelopmentHolder interface.
 */
namespace LorsaLix.Holders;

public class DevelopmentHolder : IDevelopmentHolder
{
    public bool IsDevelopment { get; set; }
}
