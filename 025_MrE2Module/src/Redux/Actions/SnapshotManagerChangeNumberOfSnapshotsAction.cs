/*
 * Carries a requested snapshot count as a plain int; no bound is enforced here, so zero or
 * negative counts reach the receiver as given.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class SnapshotManagerChangeNumberOfSnapshotsAction : IWidgetAction
    {
        public SnapshotManagerChangeNumberOfSnapshotsAction(WidgetId widgetId, int numberOfSnapshots)
        {
            WidgetId = widgetId;
            NumberOfSnapshots = numberOfSnapshots;
        }

        public WidgetId WidgetId { get; set; }
        public int NumberOfSnapshots { get; set; }
    }
}
