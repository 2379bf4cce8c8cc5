/*
 * State for an EEPROM read/write widget, added on top of the widget's action list. It holds the
 * full data rows, the rows currently rendered, paging values, a progress value and visibility
 * flags. All values come in through the constructor, and every property stays publicly settable
 * afterwards.
 */
using System.Collections.ObjectModel;
using GeneralModuleUi.Dto;

namespace GeneralModuleUi.Mvvm.Module.Model
{
    public abstract class AbstractEepromReadWriteModel : AbstractWidgetModel
    {
        public ObservableCollection<EepromDataRow> EepromData { get; set; }
        public ObservableCollection<EepromDataRow> RenderedEepromData { get; set; }
        public bool IsSettingVisible { get; set; }
        public bool IsRwFinished { get; set; }
        public bool IsDoNotTurnOffMessageCollapsed { get; set; }
        public double Progress { get; set; }
        public int EepromDataPageOffset { get; set; }
        public int EepromDataRowsPerPage { get; set; }
        public int EepromDataNumberOfRows { get; set; }

        public AbstractEepromReadWriteModel(ActionButtonContextMenuItem[] actionList,
            ObservableCollection<EepromDataRow> eepromData, ObservableCollection<EepromDataRow> renderedEepromData,
            bool isSettingVisible, bool isRwFinished, int eepromDataPageOffset, int eepromDataRowsPerPage,
            int eepromDataNumberOfRows,
            double progress, bool isDoNotTurnOffMessageCollapsed)
            : base(actionList)
        {
            // Both collections are stored as passed, so the caller and this model share the same
            // instances.
            EepromData = eepromData;
            IsSettingVisible = isSettingVisible;
            IsRwFinished = isRwFinished;
            // Offset, rows per page and row count are plain integers with no range checks here, so
            // keeping them consistent with EepromData is up to the code that sets them.
            EepromDataPageOffset = eepromDataPageOffset;
            EepromDataRowsPerPage = eepromDataRowsPerPage;
            EepromDataNumberOfRows = eepromDataNumberOfRows;
            Progress = progress;
            IsDoNotTurnOffMessageCollapsed = isDoNotTurnOffMessageCollapsed;
            RenderedEepromData = renderedEepromData;
        }
    }
}
