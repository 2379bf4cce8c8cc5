/*
 * Vector pattern demo widget contract with synchronous StartDemo and StopDemo commands and no
 * other members of its own.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface IVectorPatternDemoViewExecutor : IWidgetViewExecutor<VectorPatternDemoModel>
    {
        void StartDemo();
        void StopDemo();
    }
}
