/*
 * Gives a lens EEPROM read/write view whose byte reads and writes go to the device controller that
 * the injected holder returns for this widget's electronic id. PostConstructor builds the model
 * with Import and Export context menu items and two empty row collections. GetEepromBytes and
 * SetEepromBytes look the controller up again on every call instead of caching it.
 */
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models;
using FenbeZa.Resources;
using FenbeZa.Services;
using ZalvaNex.Device;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Eeprom;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralLensesModule.Launcher;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity.Attributes;

namespace FenbeZa.Mvvm.ViewExecutors
{
    public class EepromReadWriteViewExecutor : AbstractLensEepromReadWriteViewExecutor<EepromReadWriteModel, IImportExportManager>, IEepromReadWriteViewExecutor
    {
        
        /// <summary>
        /// Unity sets this by property injection. The getter is private, so only this class reads
        /// it. It must be set before any EEPROM access, or the lookups below throw
        /// NullReferenceException.
        /// </summary>
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ProductControllersHolder { private get; set; }
        
        public EepromReadWriteViewExecutor() : base(104) {}

        public override void PostConstructor()
        {
            // The menu items carry ids 1 and 2, which tell Import apart from Export. Both row
            // collections start empty.
            Model = new EepromReadWriteModel(
                new[]
                {
                    new ActionButtonContextMenuItem(Localization.Import, 1),
                    new ActionButtonContextMenuItem(Localization.Export, 2)
                },
                new ObservableCollection<EepromDataRow>(),
                new ObservableCollection<EepromDataRow>(),
                false,
                true,
                0, 
                0, 
                0);            
        }
        
        /// <summary>
        /// Reads length bytes starting at currentIndex from this widget's controller. Because the
        /// lookup runs on every call, a controller swapped in the holder is picked up.
        /// </summary>
        protected override byte[] GetEepromBytes(int currentIndex, int length)
        {
            var talvedexDevice = ProductControllersHolder.GetController(WidgetId.ElectronicId);
            return talvedexDevice.GetEepromBytes(currentIndex, length);
        }

        /// <summary>
        /// Writes bytes starting at index, using the same per-call controller lookup as the read.
        /// </summary>
        protected override void SetEepromBytes(int index, byte[] bytes)
        {
            var talvedexDevice = ProductControllersHolder.GetController(WidgetId.ElectronicId);
            talvedexDevice.SetEepromBytes(index, bytes);
        }
        
        protected override void ReparseEeprom()
        {
        }

        public override void LockEepromWriting()
        {
        }

        public override void UnlockEepromWriting()
        {
        }
    }
}
