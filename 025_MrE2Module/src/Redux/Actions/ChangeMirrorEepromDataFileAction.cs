/*
 * Mirror counterpart of the board data action: the mirror reducer assigns this collection
 * reference straight to the model, without copying, so action and model then share one collection.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class ChangeMirrorEepromDataFileAction : IWidgetAction
    {
        public ChangeMirrorEepromDataFileAction(WidgetId widgetId, System.Collections.ObjectModel.ObservableCollection<EepromDataRow> eepromDataBytes)
        {
            WidgetId = widgetId;
            EepromDataBytes = eepromDataBytes;
        }

        public WidgetId WidgetId { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<EepromDataRow> EepromDataBytes { get; set; }
    }
}
