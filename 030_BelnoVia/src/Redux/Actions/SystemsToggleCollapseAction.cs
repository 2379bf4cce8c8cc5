/*
 * Payload-free Redux action; its type alone tells reducers what to do.
 */
namespace BelnoVia.Redux.Actions;

public class SystemsToggleCollapseAction : global::Redux.IAction
{
}
