/*
 * Binds the shared EEPROM read/write view logic to the device's mirror EEPROM. Every byte read,
 * write, reparse, lock and unlock goes through the controller that ProductControllersHolder
 * returns for the widget's ElectronicId. Paging, editing and model updates stay in the base class;
 * this class supplies the mirror-specific Redux actions and device calls. A write first rebuilds a
 * full byte image from the device rows with the edited model rows laid over it, then parses that
 * image into a structure. Values are written, and the CRC optionally updated, only if that parse
 * returns a structure. The explicit interface members all forward to the base.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2Module.Resources.Localization;
using MrE2Module.Services;
using MrE2Module.Utils;
using MrE2ModuleSdk.Device;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Services;
using LorsaLix.Dtos;
using Unity;
using Unity.Interception.Utilities;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class MirrorMrE2EepromReadWriteViewExecutor
        : AbstractMrE2EepromReadWriteViewExecutor<MirrorEepromReadWriteModel>, IMirrorMrE2EepromReadWriteViewExecutor
    {
        [Dependency]
        public GeneralModuleUi.Services.IEepromStructureManager EepromStructureManager { protected get; set; }

        public MirrorMrE2EepromReadWriteViewExecutor() : base(MrE2Constants.EepromMirror.MaxMirrorEepromIndex,
            MrE2Constants.EepromRowLength,
            MrE2Constants.EepromMirror.ReparseEepromInterval,
            16) {}

        public override void PostConstructor()
        {
            // The context menu items carry ids 1 (import) and 2 (export), and the data and
            // edited-row collections start empty. The bool and numeric arguments are passed as
            // they stand.
            base.Model = new MirrorEepromReadWriteModel(
                new[]
                {
                    new ActionButtonContextMenuItem(Localization.ImportFile, 1),
                    new ActionButtonContextMenuItem(Localization.ExportFile, 2)
                },
                new ObservableCollection<EepromDataRow>(),
                new ObservableCollection<EepromDataRow>(),
                false,
                true,
                0,
                0,
                0);
        }

        protected override void SetEepromBytes(int index, byte[] bytes)
        {
            // Mirror EEPROM bytes are written from index onward through the controller for this
            // widget's device.
            ProductControllersHolder
                .GetController(base.WidgetId.ElectronicId)
                .SetMirrorEepromBytes(index, bytes);
        }

        protected override void ReparseEeprom()
        {
            ProductControllersHolder
                .GetController(base.WidgetId.ElectronicId)
                .ReparseMirrorEeprom();
        }

        public override void ToggleSettingsVisible()
        {
            // Settings visibility lives in the store and is keyed by WidgetId, so this only
            // dispatches and changes no local state.
            base.Dispatch(new MirrorEepromToggleSettingsAction(base.WidgetId));
        }

        protected override void DispatchChangeEepromDataAction(System.Collections.Generic.List<EepromDataRow> eepromData)
        {
            // The list is wrapped in a new ObservableCollection, so the action holds its own
            // collection, though it shares the row objects with the caller.
            base.Dispatch(
                new ChangeMirrorEepromDataFileAction(
                    WidgetId, 
                    new ObservableCollection<EepromDataRow>(eepromData)));
        }

        /// <summary>
        /// The CRC is checked over the bytes of all rows joined in list order (the base skips rows
        /// with null Bytes, so a gap shifts every later byte). An empty list passes an empty array
        /// to InitializeStructure.
        /// </summary>
        public override bool IsEepromCrcValid(System.Collections.Generic.IList<byte> eepromData)
        {
            var bytes = eepromData.ToArray();

            // The EEPROM structure manager builds the structure from the raw bytes, and the CRC
            // check then runs on that parsed structure rather than on the bytes.
            var structure = EepromStructureManager.InitializeStructure(bytes);
            var isCrcValid = EepromStructureManager.CheckEepromCrc(structure);
            return isCrcValid;
        }

        public override System.Collections.Generic.List<EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite()
        {
            // An empty EepromData gives a null index, and the method returns an empty list without
            // touching the device.
            var index = Model.EepromData.FirstOrDefault()?.Index;
            if (index == null)
            {
                return Model.EepromData.ToList();
            }

            // Only the first model row is refreshed: EepromRowLength bytes are read from the
            // device at that row's Index.
            var deviceData = GetEepromBytes(index.Value, base.EepromRowLength);
            if (deviceData != null)
            {
                // The device bytes are copied into the existing Bytes array of the first row, so
                // the row object already in the model changes in place. The copy throws if that
                // array is shorter than deviceData.
                System.Array.Copy(deviceData, Model.EepromData.First().Bytes, deviceData.Length);
            }
            
            return Model.EepromData.ToList();
        }

        public override void LockEepromWriting()
        {
            ProductControllersHolder
                .GetController(WidgetId.ElectronicId)
                .LockMirrorEepromWriting();
        }

        public override void UnlockEepromWriting()
        {
            ProductControllersHolder
                .GetController(WidgetId.ElectronicId)
                .UnlockMirrorEepromWriting();
        }

        public override void WriteNewEepromValuesWithCrc(bool isCrcUpdate)
        {
            // A null structure means the merged image could not be parsed. In that case nothing is
            // written and an error notification is shown for 5000 ms.
            var structure = CheckEepromStructure(Model.EepromData);
            if (structure != null)
            {
                // Values are written before the CRC update, and UpdateEepromCrc gets the structure
                // parsed from the merged image of old and new bytes.
                base.WriteValues();
                if (isCrcUpdate)
                {
                    UpdateEepromCrc(structure);
                }
            }
            else
            {
                base.ShowNotification(Localization.EepromStructureViolation, ENotificationType.Error, 5000);
            }
        }

        /// <summary>
        /// The base image comes from GetEepromRow(MaxEepromIndex / 8, 0), with null rows dropped
        /// and the rest flattened. Each model row's Index is then used as a byte offset into that
        /// image: a row with Index 32 and 16 bytes overwrites image bytes 32 to 47. A row reaching
        /// past the image's end makes Array.Copy throw.
        /// </summary>
        private MrE2EepromStructure CheckEepromStructure(ObservableCollection<EepromDataRow> modelEepromData)
        {
            // Obtain basic eepromData
            var eepromData = base.GetEepromRow(MaxEepromIndex / 8, 0)
                .Where(data => data != null)
                .SelectMany(data => data.Bytes)
                .ToArray();

            // Add new Eeprom values from TextBoxes
            modelEepromData
                .ForEach(eepromRow => { System.Array.Copy(eepromRow.Bytes, 0, eepromData, eepromRow.Index, eepromRow.Bytes.Length); });

            return (MrE2EepromStructure)EepromStructureManager.InitializeStructure(eepromData);
        }

        protected override void UpdateEepromCrc(IEepromStructure eepromStructure)
        {
            var controller = ProductControllersHolder.GetController(WidgetId.ElectronicId);
            // The manager receives the device controller along with the structure, so the CRC
            // update is not tied to the model rows.
            EepromStructureManager.UpdateEepromCrc(controller, eepromStructure);
        }

        protected override byte[] GetEepromBytes(int currentIndex, int length)
        {
            // This is the read path for the mirror EEPROM, used by the base and by
            // GetEepromDataWithUpdatedCrcAfterWrite.
            return ProductControllersHolder
                .GetController(base.WidgetId.ElectronicId)
                .GetMirrorEepromBytes(currentIndex, length);
        }

        /// <summary>
        /// The explicit interface members below add no logic. They let callers that hold only the
        /// interface reach the base implementations.
        /// </summary>
        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.WriteEeprom(bool isCrcUpdate)
        {
            base.WriteEeprom(isCrcUpdate);
        }

        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.DeleteRows(System.Collections.Generic.List<EepromDataRow> deleteRows)
        {
            base.DeleteRows(deleteRows);
        }

        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.InsertRow(EepromDataRow selectedRow)
        {
            base.InsertRow(selectedRow);
        }

        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.ReadEeprom(int startIndex, int numberOfRows)
        {
            base.ReadEeprom(startIndex, numberOfRows);
        }

        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.ChangeVectorValuesRowsPerPage(int eepromDataRowsPerPage)
        {
            base.ChangeVectorValuesRowsPerPage(eepromDataRowsPerPage);
        }

        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.EepromDataNextPage()
        {
            base.EepromDataNextPage();
        }

        void IGeneralEepromReadWriteViewExecutor<MirrorEepromReadWriteModel>.EepromDataPreviousPage()
        {
            base.EepromDataPreviousPage();
        }
    }
}
