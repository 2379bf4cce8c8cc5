// Stands in for Redux.IAction (Redux.NET): marker of everything dispatched to a store.
namespace Redux
{
    public interface IAction
    {
    }
}
