/*
 * Gives an EEPROM read/write view for the driver device, built on a lens base class that also
 * handles a temperature series. The model gets Import and Export menu items and empty row
 * collections. Byte access is forwarded to the controller that the holder returns for the widget's
 * electronic id, looked up on every call.
 */
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models;
using FenbeZa.Resources;
using FenbeZa.Services;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.Model;
using Unity;
using ViewTypeId = GeneralModuleUi.Mvvm.Module.ViewTypeId;

namespace FenbeZa.Mvvm.ViewExecutors;

public class EepromReadWriteViewExecutor 
    : AbstractLensWithTemperatureSeriesReadWriteViewExecutor<EepromReadWriteModel, IImportExportManager>, IEepromReadWriteViewExecutor {

    /// <summary>
    /// Filled by Unity through the [Dependency] attribute. Both byte methods dereference it, so it
    /// must be injected before they run.
    /// </summary>
    [Dependency]
    public ITalvedexDriverDeviceControllerHolder ProductControllersHolder { private get; set; }

    public override void PostConstructor() {
        Model = new EepromReadWriteModel(new[] {
                new ActionButtonContextMenuItem(Localization.Import, 1),
                new ActionButtonContextMenuItem(Localization.Export, 2),
            },
            new System.Collections.ObjectModel.ObservableCollection<GeneralModuleUi.Dto.EepromDataRow>(),
            new System.Collections.ObjectModel.ObservableCollection<GeneralModuleUi.Dto.EepromDataRow>(), 
            false, true, 0, 0, 0);
    }
    /// <summary>
    /// Identifies this view to the base through the shared view type constant.
    /// </summary>
    public EepromReadWriteViewExecutor() : base(ViewTypeId.TalvedexDriverEepromReadWrite) {
    }

    protected override byte[] GetEepromBytes(int currentIndex, int length) {
        // The `!` only silences the nullable warning. A null WidgetId still throws at runtime.
        return ProductControllersHolder.GetController(WidgetId!.ElectronicId).GetEepromBytes(currentIndex, length);
    }

    protected override void SetEepromBytes(int index, byte[] bytes) {
        // Writes go through the same per-call lookup as reads, so both always target the current
        // controller.
        ProductControllersHolder.GetController(WidgetId!.ElectronicId).SetEepromBytes(index, bytes);
    }

    protected override void ReparseEeprom()
    {
    }

    public override void LockEepromWriting() {
    }

    public override void UnlockEepromWriting() {
    }
}
