/*
 * Widget model for choosing a snapshot: it stores the snapshot count, the current snapshot number
 * and a config file object.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2Module.Dto;

namespace MrE2Module.Mvvm.Models
{
    public class SnapshotManagerModel : AbstractWidgetModel
    {
        public SnapshotManagerModel(
            ActionButtonContextMenuItem[] actionList,
            int numberOfSnapshots,
            int snapshotNumber,
            MrE2ConfigFile mrE2ConfigFile) : base(actionList)
        {
            NumberOfSnapshots = numberOfSnapshots;
            SnapshotNumber = snapshotNumber;
            MrE2ConfigFile = mrE2ConfigFile;
            
            // Keeps the number given at construction, so it is still available after
            // SnapshotNumber changes.
            StartupSnapshotNumber = snapshotNumber;
        }

        public int NumberOfSnapshots { get; set; }
        public int SnapshotNumber { get; set; }
        public int StartupSnapshotNumber { get; set; }
        public MrE2ConfigFile MrE2ConfigFile { get; set; }
    }
}
