/*
 * Three notification actions with default values 0, 1 and 2: show, clear and preserve.
 */
namespace Argon.Utilities
{
    public enum ErrorNotification
    {
        Show,
        Clear,
        Preserve
    }
}
