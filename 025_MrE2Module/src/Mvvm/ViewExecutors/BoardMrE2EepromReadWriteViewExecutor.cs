/*
 * Connects the board EEPROM read/write view to the device controller for this widget. The
 * controller is looked up by `WidgetId.ElectronicId`, and reads, writes and write locking all go
 * to its board-EEPROM methods. Board data has no CRC handling: every buffer counts as valid, no
 * CRC update or reparse step runs, and writes go out as they are. The base class is set up with
 * the board limits. The explicit interface methods pass the view's commands (paging, row edits,
 * reads, writes) straight to the shared base logic.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Services;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class BoardMrE2EepromReadWriteViewExecutor : AbstractMrE2EepromReadWriteViewExecutor<BoardEepromReadWriteModel>, IBoardMrE2EepromReadWriteViewExecutor
    {
        /// <summary>
        /// Builds the starting model with two menu entries, told apart by ids 1 (import) and 2
        /// (export). It also gets two empty row collections, two flags and three zero counters,
        /// filled in later by reads and actions.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new BoardEepromReadWriteModel(
                new ActionButtonContextMenuItem[]
                {
                    new(Localization.ImportFile, 1),
                    new(Localization.ExportFile, 2)
                }, new ObservableCollection<EepromDataRow>(), new ObservableCollection<EepromDataRow>(), false, true,
                0, 0, 0);
        }

        /// <summary>
        /// Every read and write here looks up the controller again by the widget's electronic id,
        /// so all of them reach the same device controller.
        /// </summary>
        protected override void SetEepromBytes(int index, byte[] bytes)
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).SetBoardEepromBytes(index, bytes);
        }

        protected override void ReparseEeprom()
        {
        }

        public override void ToggleSettingsVisible()
        {
            // Flipping settings visibility is done by dispatching an action, not by changing the
            // model here.
            Dispatch(new BoardEepromToggleSettingsAction(WidgetId));
        }

        protected override void DispatchChangeEepromDataAction(List<EepromDataRow> eepromData)
        {
            // The rows are wrapped in a new `ObservableCollection` before dispatch, so the action
            // gets its own collection rather than the caller's list.
            Dispatch(new ChangeBoardEepromDataFileAction(WidgetId, new ObservableCollection<EepromDataRow>(eepromData)));
        }

        /// <summary>
        /// Always returns true, so no CRC check can reject board EEPROM data.
        /// </summary>
        public override bool IsEepromCrcValid(IList<byte> eepromData)
        {
            return true;
        }

        public override List<EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite()
        {
            // `ToList` returns a new list with the current rows unchanged; no CRC bytes are
            // recomputed after a write.
            return Model.EepromData.ToList();
        }

        public override void LockEepromWriting()
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).LockBoardEepromWriting();
        }

        public override void UnlockEepromWriting()
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).UnlockBoardEepromWriting();
        }

        public override void WriteNewEepromValuesWithCrc(bool isCrcUpdate)
        {
            // `isCrcUpdate` is ignored, so board writes behave the same whether or not a CRC
            // update was asked for.
            WriteValues();
        }

        protected override void UpdateEepromCrc(IEepromStructure eepromStructure)
        {
        }

        protected override byte[] GetEepromBytes(int currentIndex, int length)
        {
            return ProductControllersHolder.GetController(WidgetId.ElectronicId)
                .GetBoardEepromBytes(currentIndex, length);
        }

        /// <summary>
        /// Passes the board's maximum index, row length and reparse interval from `MrE2Constants`
        /// to the base class, along with the literal 16.
        /// </summary>
        public BoardMrE2EepromReadWriteViewExecutor() : base(MrE2Constants.MaxBoardEepromIndex, MrE2Constants.EepromRowLength, MrE2Constants.EepromMirror.ReparseEepromInterval,
            16)
        {
        }

        /// <summary>
        /// These explicit interface methods only call the base members, so callers using the
        /// interface type reach the same logic as the base class.
        /// </summary>
        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.WriteEeprom(bool isCrcUpdate)
        {
            base.WriteEeprom(isCrcUpdate);
        }

        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.DeleteRows(List<EepromDataRow> deleteRows)
        {
            base.DeleteRows(deleteRows);
        }

        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.InsertRow(EepromDataRow selectedRow)
        {
            base.InsertRow(selectedRow);
        }

        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.ReadEeprom(int startIndex,
            int numberOfRows)
        {
            base.ReadEeprom(startIndex, numberOfRows);
        }

        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.ChangeVectorValuesRowsPerPage(
            int eepromDataRowsPerPage)
        {
            base.ChangeVectorValuesRowsPerPage(eepromDataRowsPerPage);
        }

        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.EepromDataNextPage()
        {
            base.EepromDataNextPage();
        }

        void IGeneralEepromReadWriteViewExecutor<BoardEepromReadWriteModel>.EepromDataPreviousPage()
        {
            base.EepromDataPreviousPage();
        }
    }
}
