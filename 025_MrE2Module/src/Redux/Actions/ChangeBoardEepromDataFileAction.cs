/*
 * Carries a collection of EEPROM rows for a widget; the board reducer stores this same collection
 * reference in the model, so later edits to it show in both.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using System.Collections.ObjectModel;

namespace MrE2Module.Redux.Actions
{
    public class ChangeBoardEepromDataFileAction : IWidgetAction
    {
        public ChangeBoardEepromDataFileAction(WidgetId widgetId, ObservableCollection<EepromDataRow> eepromDataBytes)
        {
            WidgetId = widgetId;
            EepromDataBytes = eepromDataBytes;
        }

        public WidgetId WidgetId { get; set; }
        public ObservableCollection<EepromDataRow> EepromDataBytes { get; set; }
    }
}
