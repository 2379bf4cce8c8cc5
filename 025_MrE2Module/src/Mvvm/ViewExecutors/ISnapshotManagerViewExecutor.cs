/*
 * Snapshot manager widget contract. It reads current values, loads or saves a numbered snapshot,
 * and sets the startup snapshot asynchronously, while the two Changed methods only record the
 * selected numbers synchronously.
 */
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface ISnapshotManagerViewExecutor : IWidgetViewExecutor<SnapshotManagerModel>
    {
        Task ReadValues();
        Task LoadSnapshot(int snapshotNumber);
        /// <summary>
        /// The persistence flag is passed through with the snapshot number, so saving can be either
        /// persistent or not.
        /// </summary>
        Task SaveSnapshot(int snapshotNumber, bool persistence);
        void SnapshotNumberChanged(int snapshotNumber);
        void StartupSnapshotNumberChanged(int startupSnapshotNumber);
        Task SetStartupSnapshot(int startupSnapshotNumber);
    }
}
