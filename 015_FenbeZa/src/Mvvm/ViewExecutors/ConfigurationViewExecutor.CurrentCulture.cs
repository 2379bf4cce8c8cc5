/*
 * Drives a configuration widget for one device. It builds the widget's model with a single
 * read-values menu entry, then reads, saves or clears the device's configuration through a
 * controller looked up by the widget's electronic id. Each device call runs inside Task.Run, and
 * saving or clearing first asks for confirmation in a Yes/No dialog. The translator service turns
 * read results into sections, which are flattened into an ordered list of label/value pairs. That
 * list replaces the model's list before the change is propagated.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Windows;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models;
using FenbeZa.Resources;
using FenbeZa.Services;
using ZalvaNex.Device;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors;

public class ConfigurationViewExecutor : AbstractWidgetViewExecutor<ConfigurationModel>, IConfigurationViewExecutor {
    [Dependency]
    public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }
    [Dependency]
    public ITalvedexDriverModeEnumToStringConverterService TalvedexDriverModeEnumToStringConverter { private get; set; }

    [Dependency]
    public IConfigurationTranslatorService ConfigurationTranslatorService { private get; set; }

    /// <summary>
    /// The menu entry's id 0 must match the id tested in ExecuteMenuItem. The configuration list
    /// starts empty until the first read.
    /// </summary>
    public override void PostConstructor() {
        Model = new ConfigurationModel(new GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem[] { 
            new(Localization.ReadValuesFromDevice, 0) }, ImmutableList<KeyValuePair<string, string>>.Empty);
    }

    public async Task SaveConfigurationToMemory() {
        if (IsSaveConfirmed()) {
            // The controller is resolved on the calling thread before Task.Run. WidgetId is
            // asserted non-null, so the widget must already be bound to a device.
            var controller = ControllerHolder.GetController(WidgetId!.ElectronicId);
            await Task.Run(() => {
                controller.SaveConfigurationToMemory();
            });
        }
    }

    /// <summary>
    /// Only an explicit Yes counts; No or closing the dialog returns false, and the caller then
    /// does nothing.
    /// </summary>
    private bool IsSaveConfirmed() {
        return (MessageBox.Show(Localization.ConfirmSaveConfigurationMessage, Localization.ConfirmSaveConfigurationHeader, 
            MessageBoxButton.YesNo) == MessageBoxResult.Yes);
    }

    private bool IsClearConfirmed() {
        return (MessageBox.Show(Localization.ConfirmClearConfigurationMessage, Localization.ConfirmClearConfigurationHeader, 
            MessageBoxButton.YesNo) == MessageBoxResult.Yes);
    }

    public async Task ClearConfiguration() {
        if (IsClearConfirmed()) {
            var controller = ControllerHolder.GetController(WidgetId!.ElectronicId);
            await Task.Run(() => {
                controller.ClearConfiguration();
            });
            // Re-reading after the clear replaces the shown list with what the device now reports
            // instead of leaving stale values.
            await GetConfiguration();
        }
    }

    public override void ExecuteMenuItem(int actionItemId) {
        // Any other id is ignored.
        if (actionItemId == 0) {
            // The returned task is discarded, so this method returns before the read finishes.
            _ = GetConfiguration();
        }
    }

    public async Task GetConfiguration() {
        ITalvedexDriverDeviceController controller = ControllerHolder.GetController(WidgetId!.ElectronicId);
        string[] configuration = await Task.Run(() => {
            return controller.ReadConfiguration();
        });
        // The whole list is replaced rather than edited in place, and only then is the model
        // change pushed out.
        Model.ConfigurationList = TranslateConfiguration(configuration);
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Sections are added in a fixed order: basic, analog, waveform, EEPROM, other, resonance,
    /// step. EEPROM is included only when the widget has no product id. With every section present,
    /// that gives 6+1+1+2+1+1 = 12 pairs when a product id exists, and 13 pairs without one.
    /// </summary>
    private ImmutableList<KeyValuePair<string, string>> TranslateConfiguration(string[] configuration) {
        var translatedConfiguration = ConfigurationTranslatorService.TranslateConfiguration(configuration);
        var list = new List<KeyValuePair<string, string>>();
        PopulateBasicConfiguration(translatedConfiguration, list);
        PopuplateAnalogConfiguration(translatedConfiguration, list);
        PopulateWaveformConfiguration(translatedConfiguration, list);
        if (WidgetId!.ProductId == null) {
            PopulateEepromConfiguration(translatedConfiguration, list);
        }
        PopulateOtherConfiguration(translatedConfiguration, list);
        PopulateResonanceFrequencyConfiguration(translatedConfiguration, list);
        PopulateStepConfiguration(translatedConfiguration, list);
        return list.ToImmutableList();
    }

    /// <summary>
    /// Always adds one pair and falls back to the None text when no step sequence is configured.
    /// Sections that test for null are skipped entirely instead.
    /// </summary>
    private static void PopulateStepConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        configurationList.Add(new(Localization.StepSequence, configuration.StepConfiguration.Configuration ?? Localization.None));
    }

    private static void PopulateResonanceFrequencyConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        if (configuration.ResonanceFrequency != null) {
            configurationList.Add(new(Localization.LensResonantFrequency, configuration.ResonanceFrequency));
        }
    }

    private static void PopulateOtherConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        if (configuration.OtherConfiguration != null) {
            configurationList.Add(new(Localization.CableLength, configuration.OtherConfiguration.CableLength));
            configurationList.Add(new(Localization.OptionFlags, configuration.OtherConfiguration.OptionFlag));
        }
    }

    private static void PopulateEepromConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        if (configuration.EepromConfiguration != null) {
            configurationList.Add(new(Localization.NoEEPROMRange, configuration.EepromConfiguration));
        }
    }

    private static void PopuplateAnalogConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        // Like the step section, this always contributes a pair, using the None text when the
        // profile is null.
        configurationList.Add(new(Localization.AnalogProfile, configuration.AnalogProfileConfiguration.Configuration ?? Localization.None));
    }

    /// <summary>
    /// Not static, unlike its siblings, because the mode conversion needs the injected converter
    /// service.
    /// </summary>
    private void PopulateBasicConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        if (configuration.BasicConfiguration != null) {
            configurationList.Add(new(Localization.Channel, configuration.BasicConfiguration.Channel.ToString()));
            configurationList.Add(new(Localization.OperationMode, TalvedexDriverModeEnumToStringConverter.ConverModeToString(configuration.BasicConfiguration.DriverMode)));
            // Focal powers use the current culture, so a value of 1.5 shows as "1,5" under a
            // German culture.
            configurationList.Add(new(Localization.ActiveFocalPower, configuration.BasicConfiguration.ActiveFocalPower.ToString(CultureInfo.CurrentCulture)));
            configurationList.Add(new(Localization.IdleFocalPower, configuration.BasicConfiguration.IdleFocalPower.ToString(CultureInfo.CurrentCulture)));
            configurationList.Add(new(Localization.IP, configuration.BasicConfiguration.Ip));
            // A set flag maps to the active trigger-sense text, and a clear flag maps to the idle
            // text.
            configurationList.Add(new(Localization.TriggerSense, configuration.BasicConfiguration.TriggerSenseFlag ? 
                Localization.ActiveTriggerSense : Localization.IdleTriggerSense));
        }
    }

    private static void PopulateWaveformConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList) {
        if (configuration.WaveformConfiguration != null) {
            configurationList.Add(new(Localization.Waveform, configuration.WaveformConfiguration.WaveformConfigurationText));
        }
    }
}
