/*
 * Carries a snapshot number as an int with no range check; whether numbering starts at zero or one
 * is left to the receiving code.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class SnapshotManagerChangeSnapshotNumberAction : IWidgetAction
    {
        public SnapshotManagerChangeSnapshotNumberAction(WidgetId widgetId, int snapshotNumber)
        {
            WidgetId = widgetId;
            SnapshotNumber = snapshotNumber;
        }

        public WidgetId WidgetId { get; set; }
        public int SnapshotNumber { get; set; }
    }
}
