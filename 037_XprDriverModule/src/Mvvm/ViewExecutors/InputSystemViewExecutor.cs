/*
 * Drives the input-system widget. It seeds the model with default signal values, reads state from
 * the device on a background task, and writes generated waveforms to the device's two
 * arbitrary-vector channels. All device access goes through the controller fetched from the shared
 * holder by WidgetId.ElectronicId. The base executor calls the overrides: SetArbitraryVectorValues
 * configures both channels, WriteVectorValuesAndStart uploads samples and sets the running flags,
 * and StopWaveformOnDevice clears both flags.
 */
using System.Linq;
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralXprActuatorsModule.Dtos;
using GeneralXprActuatorsModule.Mvvm.ViewExecutors;
using GeneralXprActuatorsModule.Resources;
using GeneralXprActuatorsModule.Services;
using LiveCharts;
using LiveCharts.Defaults;
using Unity;
using XprDriverModuleSdk.Device;
using XprDriverModule.Holders;
using XprDriverModule.Mvvm.Models;
using XprDriverModuleSdk.Utils;

namespace XprDriverModule.Mvvm.ViewExecutors
{
    public class InputSystemViewExecutor : AbstractXprInputSystemViewExecutor<InputSystemModel>,
        IInputSystemViewExecutor
    {
        [Dependency] 
        public IXprDriverDeviceControllerHolder ProductControllerHolder { private get; set; }

        public override void PostConstructor()
        {
            // Defaults are displacement 0.45, frequency 50, transition time 2, phase 90, gain 1
            // and offset 0. Both axes are marked running, each with per-axis values 2, 100 and
            // 100. The chart series start empty and the waveform type is square.
            Model = new InputSystemModel(
                new[]
                {
                    new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice, ActionId.ReadDeviceVariables),
                    new ActionButtonContextMenuItem(GeneralXprActuatorsModule.Resources.Localization.MenuItems_PopulateByDefaultValues, ActionId.SetDefaults)
                },
                new FloatWithIcon(0.45f, false),
                50,
                new FloatWithIcon(2, false),
                new FloatWithIcon(90, false),
                new FloatWithIcon(1, false),
                new FloatWithIcon(0, false),
                true,
                new  FloatWithIcon(2, false),
                new FloatWithIcon(100, false),
                new FloatWithIcon(100, false),
                true,
                new FloatWithIcon(2, false),
                new FloatWithIcon(100, false),
                new FloatWithIcon(100, false),
                new ChartValues<ObservablePoint>(), 
                new ChartValues<ObservablePoint>(),
                GeneralXprActuatorsModule.Resources.Localization.InputSystem_WaveformType_SquareWaveform,
                new ChartValues<ObservablePoint>(),
                new ChartValues<ObservablePoint>(),
                new ChartValues<ObservablePoint>());
        }

        public override void GetValuesFromDevice()
        {
            // The controller is resolved on the calling thread before the task starts, and the
            // task body uses that captured instance.
            IXprDriverDeviceController controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            // The returned task is discarded, so the method returns before the device is read.
            // Completion shows only through PropagateModelChange at the end of the task.
            Task.Factory.StartNew(
               () =>
               {
                   UpdateModelFromEeprom((index, length) => controller.GetEepromBytes(index, length));
                   
                   Model.IsAxis0Running = controller.ReadInputSignalArbitraryVectorRunning(EChannel.Channel0);
                   Model.IsAxis1Running = controller.ReadInputSignalArbitraryVectorRunning(EChannel.Channel1);

                   // WaveformRunning is true if either channel reports running. For example,
                   // channel 0 stopped and channel 1 running gives true.
                   Model.WaveformRunning = Model.IsAxis0Running || Model.IsAxis1Running;

                   // The waveform is regenerated only after both running flags have been read. The
                   // model change is then published once, with every field updated.
                   GenerateWaveform(false);
                   PropagateModelChange(Model);
               });
        }

        /// <summary>
        /// Driver-specific normalization gain of 0.93, supplied to the base executor.
        /// </summary>
        protected override float DriverNormalizationGain => 0.93f;

        protected override float GetSamplingRate()
        {
            // Matches the 10_000 sampling frequency written to both channels in
            // SetArbitraryVectorValues. Changing one without the other would make the two
            // disagree.
            return 10000;
        }

        protected override void SetArbitraryVectorValues()
        {
            IXprDriverDeviceController controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            // Both channels get the same stage, millimetre unit and sampling frequency, whichever
            // axes are running.
            controller.WriteInputSystemStageArbitraryVector(EChannel.Channel0);
            controller.WriteInputSystemStageArbitraryVector(EChannel.Channel1);

            controller.WriteInputSignalArbitraryVectorUnitType(EChannel.Channel0, EUnitType.MilliMeter);
            controller.WriteInputSignalArbitraryVectorUnitType(EChannel.Channel1, EUnitType.MilliMeter);

            controller.WriteInputSignalArbitraryVectorSamplingFrequency(EChannel.Channel0, 10_000);
            controller.WriteInputSignalArbitraryVectorSamplingFrequency(EChannel.Channel1, 10_000);
        }

        protected override void WriteVectorValuesAndStart(GeneratedWaveformDto axis0CurrentList, GeneratedWaveformDto axis1CurrentList)
        {
            IXprDriverDeviceController controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);

            
            // Samples are uploaded only for axes marked running, with each value from
            // Waveform.Item2 converted to float.
            if (Model.IsAxis0Running)
            {
                controller.WriteArbitraryVectorValues(EChannel.Channel0, axis0CurrentList.Waveform.Item2.Select(cur => (float)cur).ToList());
            }

            if (Model.IsAxis1Running)
            {

                controller.WriteArbitraryVectorValues(EChannel.Channel1, axis1CurrentList.Waveform.Item2.Select(cur => (float)cur).ToList());
            }

            // Both flags are written in one call after the uploads, so an axis that is not running
            // is switched off in the same write.
            controller.WriteInputSignalArbitraryVectorRunning(Model.IsAxis0Running, Model.IsAxis1Running);
        }

        protected override void StopWaveformOnDevice()
        {
            ProductControllerHolder.GetController(WidgetId.ElectronicId).WriteInputSignalArbitraryVectorRunning(false, false);
        }
    }
}
