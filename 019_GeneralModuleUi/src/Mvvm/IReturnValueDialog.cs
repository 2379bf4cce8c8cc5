/*
 * Exposes a dialog's result; the out modifier makes the interface covariant in the result type.
 */
namespace GeneralModuleUi.Mvvm;

public interface IReturnValueDialog<out TReturnValue>
{
    TReturnValue Result { get; }
}
