/*
 * Backs the EEPROM readout widget. PostConstructor builds an empty model with import, export and
 * readable-export actions. The overrides for reading bytes, writing bytes, reparsing and locking
 * each look up this widget's device controller in the shared holder by WidgetId.ElectronicId and
 * delegate to it. The base executor decides when they run.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EepromDecodersModule.Dto;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Services;
using GeneralXprActuatorsModule.Dtos;
using GeneralXprActuatorsModule.Mvvm.Models;
using GeneralXprActuatorsModule.Mvvm.ViewExecutors;
using GeneralXprActuatorsModule.Services.EepromDecoders;
using LorsaLix.Dtos;
using Unity;
using XprDriverModule.Device;
using XprDriverModule.Holders;
using XprDriverModule.Mvvm.Models;

namespace XprDriverModule.Mvvm.ViewExecutors
{
    public class EepromReadoutViewExecutor : AbstractXprEepromReadWriteViewExecutor<EepromReadoutModel>, IEepromReadoutViewExecutor
    {
        [Dependency]
        public IXprDriverDeviceControllerHolder ProductControllersHolder { protected get; set; }

        public override void PostConstructor()
        {
            // The initial state has no rows and hidden settings, and the read/write flag is set to
            // finished. Paging offset, rows per page and row count are all zero, and the decoded
            // structure is empty, so nothing is null before the first read.
            Model = new EepromReadoutModel(
                new[] 
                {
                    new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.Import, ActionId.ImportDevicesEeprom), 
                    new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.Export, ActionId.ExportDevicesEeprom),
                    new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.ExportReadableForm, ActionId.ExportEepromReadableForm),
                }, 
                new ObservableCollection<EepromDataRow>(), 
                new ObservableCollection<EepromDataRow>(), 
                false, 
                true, 
                0,
                0,
                0,
                new XprEepromStructure(
                    new TiCommonActuatorInterfaceStructure(
                        new List<EepromValue>(),
                        new List<List<EepromValue>>(),
                        new List<AwgEdgeTable>()),
                    new VelrolioData(new List<EepromValue>())));
        }

        /// <summary>
        /// Reads length bytes starting at currentIndex from the device this widget belongs to. The
        /// controller is looked up afresh on every call rather than cached.
        /// </summary>
        protected override byte[] GetEepromBytes(int currentIndex, int length)
        {
            return ProductControllersHolder.GetController(WidgetId.ElectronicId).GetEepromBytes(currentIndex, length);
        }

        /// <summary>
        /// Does nothing, so no CRC is recomputed here after edits, even though the model is built
        /// with CRC support enabled.
        /// </summary>
        protected override void UpdateEepromCrc(IEepromStructure eepromStructure)
        {
        }

        /// <summary>
        /// Writes bytes at index into the device EEPROM through the controller. Reparsing is a
        /// separate step, done by ReparseEeprom.
        /// </summary>
        protected override void SetEepromBytes(int index, byte[] bytes)
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).SetDeviceEepromBytes(index, bytes);
        }

        protected override void ReparseEeprom()
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).ReparseDeviceEeprom();
        }

        public override void LockEepromWriting()
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).LockDeviceEepromWriting();
        }

        public override void UnlockEepromWriting()
        {
            ProductControllersHolder.GetController(WidgetId.ElectronicId).UnlockDeviceEepromWriting();
        }
    }
}
