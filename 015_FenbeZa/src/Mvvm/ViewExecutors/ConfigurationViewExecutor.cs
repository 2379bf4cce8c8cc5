/*
 * Reads, clears and saves the configuration of the device controller chosen by
 * WidgetId.ElectronicId, and turns what it reads into label/value rows for the widget's model.
 * Confirmation dialogs for saving and clearing are shown on the calling thread first, and only the
 * device calls run inside Task.Run. GetConfiguration passes the raw strings to
 * ConfigurationTranslatorService, TranslateConfiguration builds the rows section by section, and
 * the new immutable list replaces Model.ConfigurationList before PropagateModelChange is called.
 * Clearing ends with a fresh read, so the list shows the device's state after the clear.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using System.Windows;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models;
using FenbeZa.Resources;
using Localization = FenbeZa.Resources.Localization;
using FenbeZa.Services;
using ZalvaNex.Device;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors
{
    public class ConfigurationViewExecutor : AbstractWidgetViewExecutor<ConfigurationModel>, IConfigurationViewExecutor
    {
        /// <summary>
        /// Set by Unity property injection; the private getters mean only the container assigns
        /// these, and they must be set before any device method runs.
        /// </summary>
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }
        [Dependency]
        public ITalvedexDriverModeEnumToStringConverterService TalvedexDriverModeEnumToStringConverter { private get; set; }
        [Dependency]
        public IConfigurationTranslatorService ConfigurationTranslatorService { private get; set; }
        
        public override void PostConstructor()
        {
            // Starts with a single menu item whose id 0 is the one ExecuteMenuItem handles, and an
            // empty row list until the first read.
            Model = new ConfigurationModel(
                new[] {new ActionButtonContextMenuItem(Localization.ReadValuesFromDevice, 0)},
                ImmutableList<KeyValuePair<string, string>>.Empty);
        }

        public async Task SaveConfigurationToMemory()
        {
            // Answering No returns at once and leaves the device untouched.
            if (IsSaveConfirmed())
            {
                // The controller is looked up on the calling thread, so the Task.Run delegate does
                // only the device call.
                var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
                await Task.Run(() =>
                {
                    controller.SaveConfigurationToMemory();
                });
            }
        }

        private bool IsSaveConfirmed()
        {
            return MessageBox.Show(Localization.ConfirmSaveConfigurationMessage, Localization.ConfirmSaveConfigurationHeader, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        private bool IsClearConfirmed()
        {
            return MessageBox.Show(Localization.ConfirmClearConfigurationMessage, Localization.ConfirmClearConfigurationHeader, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        public async Task ClearConfiguration()
        {
            // On No, neither the clear nor the re-read happens.
            if (IsClearConfirmed())
            {
                var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
                await Task.Run(() =>
                {
                    controller.ClearConfiguration();
                });
                // Re-reads after the clear so the shown rows match the cleared device rather than
                // the values read earlier.
                await GetConfiguration();
            }
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Any other id is ignored.
            if (actionItemId == 0)
            {
                // The returned task is not awaited, so ExecuteMenuItem returns before the read and
                // model update finish.
                GetConfiguration();
            }
        }

        public async Task GetConfiguration()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var decodedConfiguration = await Task.Run(() =>
            {
                return controller.ReadConfiguration();
            });
            // The whole list is replaced, not merged, so rows from an earlier read never linger.
            Model.ConfigurationList = TranslateConfiguration(decodedConfiguration);
            PropagateModelChange(Model);
        }
        
        /// <summary>
        /// The call order fixes the row order shown: basic, analog, waveform, optional EEPROM,
        /// other, resonance frequency, step. With every section present and ProductId null this
        /// gives 6 + 1 + 1 + 1 + 2 + 1 + 1 = 13 rows.
        /// </summary>
        private ImmutableList<KeyValuePair<string, string>> TranslateConfiguration(string[] configuration)
        {
            var translatedConfig = ConfigurationTranslatorService.TranslateConfiguration(configuration);
            var localConfigurationList = new List<KeyValuePair<string, string>>();
            PopulateBasicConfiguration(translatedConfig, localConfigurationList);
            PopuplateAnalogConfiguration(translatedConfig, localConfigurationList);
            PopulateWaveformConfiguration(translatedConfig, localConfigurationList);
            // The EEPROM row is added only when the widget has no ProductId; with a ProductId it
            // is skipped even if EepromConfiguration is set.
            if (WidgetId.ProductId == null) PopulateEepromConfiguration(translatedConfig, localConfigurationList);
            PopulateOtherConfiguration(translatedConfig, localConfigurationList);
            PopulateResonanceFrequencyConfiguration(translatedConfig, localConfigurationList);
            PopulateStepConfiguration(translatedConfig, localConfigurationList);
            return localConfigurationList.ToImmutableList();
        }
        
        private static void PopulateStepConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            // StepConfiguration itself is dereferenced without a check and so must be non-null;
            // only a null Configuration text falls back to Localization.None, so this row is
            // always present.
            configurationList.Add(new KeyValuePair<string, string>(Localization.StepSequence, configuration.StepConfiguration.Configuration ?? Localization.None));
        }
        
        private static void PopulateResonanceFrequencyConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            // With no resonance frequency the row is left out, not shown as None.
            if (configuration.ResonanceFrequency != null) configurationList.Add(new KeyValuePair<string, string>(Localization.LensResonantFrequency, configuration.ResonanceFrequency));
        }

        private static void PopulateOtherConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            // Cable length and option flags are added together or not at all.
            if (configuration.OtherConfiguration != null)
            {
                configurationList.Add(new KeyValuePair<string, string>(Localization.CableLength, configuration.OtherConfiguration.CableLength));
                configurationList.Add(new KeyValuePair<string, string>(Localization.OptionFlags, configuration.OtherConfiguration.OptionFlag));
            }
        }

        private static void PopulateEepromConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            if (configuration.EepromConfiguration != null) configurationList.Add(new KeyValuePair<string, string>(Localization.NoEEPROMRange, configuration.EepromConfiguration));
        }

        /// <summary>
        /// Like the step row, this row is always added, and AnalogProfileConfiguration must be
        /// non-null.
        /// </summary>
        private static void PopuplateAnalogConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            configurationList.Add(new KeyValuePair<string, string>(Localization.AnalogProfile, configuration.AnalogProfileConfiguration.Configuration ?? Localization.None));
        }

        private void PopulateBasicConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            if (configuration.BasicConfiguration != null)
            {
                configurationList.Add(new KeyValuePair<string, string>(Localization.Channel, configuration.BasicConfiguration.Channel.ToString()));
                // The driver mode enum is shown through the injected converter, which is why this
                // method is not static.
                configurationList.Add(new KeyValuePair<string, string>(Localization.OperationMode, TalvedexDriverModeEnumToStringConverter.ConverModeToString(configuration.BasicConfiguration.DriverMode)));
                // InvariantCulture keeps a power of 1.5 shown as "1.5" under any UI culture, not
                // "1,5".
                configurationList.Add(new KeyValuePair<string, string>(Localization.ActiveFocalPower, configuration.BasicConfiguration.ActiveFocalPower.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                configurationList.Add(new KeyValuePair<string, string>(Localization.IdleFocalPower, configuration.BasicConfiguration.IdleFocalPower.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                configurationList.Add(new KeyValuePair<string, string>(Localization.IP, configuration.BasicConfiguration.Ip));
                // The boolean flag becomes one of two localized labels instead of True/False.
                configurationList.Add(new KeyValuePair<string, string>(Localization.TriggerSense, configuration.BasicConfiguration.TriggerSenseFlag ? Localization.ActiveTriggerSense : Localization.IdleTriggerSense));
            }
        }

        private static void PopulateWaveformConfiguration(TalvedexConfiguration configuration, List<KeyValuePair<string, string>> configurationList)
        {
            // The row is added only when a waveform configuration was read.
            if (configuration.WaveformConfiguration != null) configurationList.Add(new KeyValuePair<string, string>(Localization.Waveform, configuration.WaveformConfiguration.WaveformConfigurationText));
        }

    }
}
