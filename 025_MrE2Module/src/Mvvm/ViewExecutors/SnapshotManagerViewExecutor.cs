/*
 * Backs a snapshot manager widget for a two-axis device and keeps the model's configuration in
 * step with it. Menu ids are dispatched to save, read, import or export actions. Each device
 * action gets a controller from the holder by the widget's electronic id, wraps the blocking calls
 * in Task.Run and awaits them one at a time. After any action that changes the device, the full
 * configuration is read back stage by stage for the X and Y axes, stored in the model and pushed
 * to the view. Import does the reverse: it puts the file's configuration into the model first and
 * then writes it to the device stage by stage.
 */
namespace MrE2Module.Mvvm.ViewExecutors
{
    using GeneralModuleCore.Dtos;
    using GeneralModuleUi.Mvvm.Module.Model;
    using GeneralModuleUi.Mvvm.Module.ViewExecutor;
    using MrE2Module.Dto;
    using MrE2Module.Holders;
    using MrE2Module.Mvvm.Models;
    using MrE2Module.Resources.Localization;
    using MrE2Module.Services;
    using MrE2ModuleSdk.Device;
    using MrE2ModuleSdk.Dto;
    using LorsaLix.Dtos;
    using System;
    using System.Threading.Tasks;
    using Unity;

    /// <summary>
    /// Uses the Model from the widget base class as shared state. The read path fills
    /// Model.MrE2ConfigFile, and the import and write path reads its values back out. The private
    /// setters below read the model's configuration, so the model must hold a complete
    /// configuration before they run.
    /// </summary>
    public class SnapshotManagerViewExecutor : AbstractWidgetViewExecutor<SnapshotManagerModel>, ISnapshotManagerViewExecutor
    {
        #region ---- private properties ----
        /// <summary>
        /// Set through the property injection below. Every device call in this class goes through
        /// this holder, so it must be set before any action method runs.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;
        /// <summary>
        /// Also injected. Only the export and import menu actions use it.
        /// </summary>
        private IImportExportManager _importExportManager;
        #endregion private properties

        #region Dependency
        /// <summary>
        /// Product controllers holder for accessing the MrE2 as IrE2For MR15 Dash 30 controller.
        /// </summary>
        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            // Write-only, so the container can inject the holder while other code cannot read it
            // back.
            set { _productControllersHolder = value; }
        }

        /// <summary>
        /// Import and export manager for the SMPS.
        /// </summary>
        [Dependency]
        public IImportExportManager ImportExport
        {
            // Write-only injection point, in the same style as the controller holder.
            set { _importExportManager = value; }
        }
        #endregion Dependency

        #region ---- public methods ----
        /// <inheritdoc />
        public override void PostConstructor()
        {
            // Each menu item pairs a label with an enum value cast to int. ExecuteMenuItem casts
            // the id back to the same enum, so these ids and the switch cases must stay in sync.
            // The configuration passed last is the zeroed placeholder from MrE2ConfigFileInit, so
            // the model has a full object tree before any device read.
            Model = new SnapshotManagerModel(new ActionButtonContextMenuItem[]
            {
                new(GeneralModuleUi.Resources.Localization.PersistentSave, (int)EActionMenuMrE2SnapshotManager.Snapshots_Save),
                new(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice, (int)EActionMenuMrE2SnapshotManager.Snapshots_ReadValuesFromDevice), 
                new(MrE2Module.Resources.Localization.Localization.ImportFile, (int)EActionMenuMrE2SnapshotManager.Action_Import),
                new(MrE2Module.Resources.Localization.Localization.ExportFile, (int)EActionMenuMrE2SnapshotManager.Action_Export)
            }, 0, 0, MrE2ConfigFileInit());
        }

        /// <inheritdoc />
        public override void ExecuteMenuItem(int actionItemId)
        {
            // An id that matches none of the cases falls through the switch and does nothing.
            switch ((EActionMenuMrE2SnapshotManager)actionItemId)
            {
                case EActionMenuMrE2SnapshotManager.Snapshots_Save:
                    // Saves under the snapshot number currently selected in the model, with
                    // persistence on, so the snapshot is also written to non-volatile memory.
                    SaveSnapshot(Model.SnapshotNumber, true);
                    break;
                case EActionMenuMrE2SnapshotManager.Action_Import:
                    // Import reads a file, updates the model and then writes it to the device,
                    // reporting the outcome by notification.
                    ImportSnapshotConfigFile();
                    break;
                case EActionMenuMrE2SnapshotManager.Action_Export:
                    // Export writes the model's current configuration. This is the last
                    // configuration read from the device or imported from a file.
                    ExportSnapshotConfigFile();
                    break;
                case EActionMenuMrE2SnapshotManager.Snapshots_ReadValuesFromDevice:
                    // Reads the snapshot count, the startup snapshot and the full configuration
                    // into the model.
                    ReadValues();
                    break;
            }
        }

        /// <inheritdoc />
        public async Task ReadValues()
        {
            // read the snapshots configuration from the device
            // get the controller for communication
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // read the number of available snapshots
            Model.NumberOfSnapshots = await Task.Run(() => controller.ReadNumberOfAvailableSnapshots() + 1);

            // read the startup snapshot
            Model.StartupSnapshotNumber = await Task.Run(() => controller.ReadStartupSnapshotNumber() + 1);

            // read the current configuration file
            Model.MrE2ConfigFile = await ReadCurrentConfiguration();

            // propagate the model change to update the view
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Loads the selected snapshot from the device and updates the UI.
        /// </summary>
        /// <param name="snapshotNumber">The number of the requested snapshot.</param>
        /// <returns>The awaitable task.</returns>
        public async Task LoadSnapshot(int snapshotNumber)
        {
            // start by loading the snapshot from the device
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // The blocking device call runs on a thread pool thread. The configuration is read
            // back only after the load has finished, so the model reflects the loaded snapshot.
            await Task.Run(() => controller.LoadSnapshot(snapshotNumber));

            // read the new configuration from the device
            Model.MrE2ConfigFile = await ReadCurrentConfiguration();

            // propagate the model change to update the view
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Saves the current device configuration as the requested snapshot number and optionally writes it to the non-volatile memory.
        /// </summary>
        /// <param name="snapshotNumber">The number of the requested snapshot.</param>
        /// <param name="persistence">Saves the snapshots to non-volatile memory if true.</param>
        /// <returns>The awaitable task.</returns>
        public async Task SaveSnapshot(int snapshotNumber, bool persistence)
        {
            // start by saving the snapshot on the device
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // The device saves first. Persistence and the read-back happen only after this call
            // completes.
            await Task.Run(() => controller.SaveSnapshot(snapshotNumber));

            // The menu's Save action always passes true here. A false value skips only the
            // non-volatile write; the configuration is still read back and propagated.
            if (persistence)
            {
                // save the snapshot in the non-volatile memory
                await Task.Run(() => controller.SaveMemoryPersistence());
            }

            // read the new configuration from the device
            Model.MrE2ConfigFile = await ReadCurrentConfiguration();

            // propagate the model change to update the view
            PropagateModelChange(Model);
        }

        /// <inheritdoc />
        public void SnapshotNumberChanged(int snapshotNumber)
        {
            // Changes only the model selection and sends nothing to the device. Save then uses
            // this number.
            Model.SnapshotNumber = snapshotNumber;
            PropagateModelChange(Model);
        }

        /// <inheritdoc />
        public void StartupSnapshotNumberChanged(int startupSnapshotNumber)
        {
            // Updates only the model. The device gets the value when SetStartupSnapshot is called.
            Model.StartupSnapshotNumber = startupSnapshotNumber;
            PropagateModelChange(Model);
        }

        /// <inheritdoc />
        public async Task SetStartupSnapshot(int startupSnapshotNumber)
        {
            // write the startup snapshot number to the device and persist it
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // The startup number is written first, so that the persist call on the next line
            // stores it.
            await Task.Run(() => controller.WriteStartupSnapshotNumber(startupSnapshotNumber));
            // This method neither reads back nor propagates the model, so the view keeps whatever
            // StartupSnapshotNumberChanged last set.
            await Task.Run(() => controller.SaveMemoryPersistence());
        }

        /// <inheritdoc />
        public async Task<MrE2ConfigFile> ReadCurrentConfiguration()
        {
            // One controller is fetched and passed to all eight reads, so every stage comes from
            // the same device.
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // input signal stage
            var inputSignalStageChannelX = await ReadInputSignalStageSingleChannel(controller, EAxis.EAxis_0);
            // Each read is awaited before the next starts, so the calls to the device never
            // overlap.
            var inputSignalStageChannelY = await ReadInputSignalStageSingleChannel(controller, EAxis.EAxis_1);
            // The stage objects take channel X first and channel Y second, in the same order as
            // for the other three stages.
            var inputSignalStage = new ConfigFileInputSignalStage(inputSignalStageChannelX, inputSignalStageChannelY);

            // input conditioning stage
            var inputConditioningStageChannelX = await ReadInputConditioningSingleChannel(controller, EAxis.EAxis_0);
            // This stage is read through the same controller and in the same X then Y order as the
            // input signal stage.
            var inputConditioningStageChannelY = await ReadInputConditioningSingleChannel(controller, EAxis.EAxis_1);
            var inputConditioningStage = new ConfigFileInputConditioningStage(inputConditioningStageChannelX, inputConditioningStageChannelY);

            // control mode stage
            var controlModeStageChannelX = await ReadControlModeSingleChannel(controller, EAxis.EAxis_0);
            // This reads the active control system and the PID gains for the Y axis.
            var controlModeStageChannelY = await ReadControlModeSingleChannel(controller, EAxis.EAxis_1);
            var controlModeStage = new ConfigFileControlModeStage(controlModeStageChannelX, controlModeStageChannelY);

            // output stage
            var outputStageChannelX = await ReadOutputStageSingleChannel(controller, EAxis.EAxis_0);
            // This reads the linear output limits for the Y axis. The system name is fixed and not
            // read from the device.
            var outputStageChannelY = await ReadOutputStageSingleChannel(controller, EAxis.EAxis_1);
            var outputStage = new ConfigFileOutputStage(outputStageChannelX, outputStageChannelY);

            // The stages are assembled in the constructor order: input signal, input conditioning,
            // control mode, output. This is the same layout that MrE2ConfigFileInit builds with
            // placeholder values.
            return new MrE2ConfigFile(inputSignalStage, inputConditioningStage, controlModeStage, outputStage);
        }
        #endregion ---- public methods ----

        #region ---- private methods ----

        /// <summary>
        /// Returns the output stage for one axis. Only its four numeric limits come from the
        /// device.
        /// </summary>
        private async Task<ConfigFileOutputStageSingleChannel> ReadOutputStageSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The output stage parameter can't really be read from the MrE2, so use the config file
            var linearOutputStageSystemEnum = ConfigFileOutputStageSingleChannel.EOutputStageSystem.LinearOutputStage.ToString();

            // The four limits are read one after another, each on its own thread pool task.
            var linearOutputStageCurrentLimit = await Task.Run(() => controller.ReadLinearOutputStageCurrentLimit(axis));
            // This is the average limit period for the same axis.
            var linearOutputStageAverageLimitPeriod = await Task.Run(() => controller.ReadLinearOutputStageAverageLimitPeriod(axis));
            var linearOutputStageCooldownPeriod = await Task.Run(() => controller.ReadLinearOutputStageCooldownPeriod(axis));
            var linearOutputStageAverageLimitSum = await Task.Run(() => controller.ReadLinearOutputStageAverageLimitSum(axis));
            // The constructor order is current limit, average period, cooldown period and then
            // average sum. The write side sends them in a different order, so match by property
            // name and not by position.
            var linearOutputStageSystem = new ConfigFileOutputSignalLinearOutputStage(
                linearOutputStageCurrentLimit, 
                linearOutputStageAverageLimitPeriod, 
                linearOutputStageCooldownPeriod, 
                linearOutputStageAverageLimitSum);

            // The enum name string goes in as the selected system, so the channel always reports
            // the linear output stage.
            return new ConfigFileOutputStageSingleChannel(
                linearOutputStageSystemEnum, 
                linearOutputStageSystem);
        }

        /// <summary>
        /// Returns the control mode for one axis: the active system's name plus the three angle PID
        /// gains.
        /// </summary>
        private async Task<ConfigFileControlModeStageSingleChannel> ReadControlModeSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The active system is stored as its name string, and SetControlModeStageSingleChannel
            // parses it back by name.
            var selectedSystem = await Task.Run(() => controller.ReadActiveControlModeStageSystem(axis).ToString());

            // The gains are read in the order I, P, D, the same order the XyConfigFileCloseLoop
            // constructor takes them.
            var xyCloseLoopI = await Task.Run(() => controller.ReadControlModeAnglePidIGain(axis));
            var xyCloseLoopP = await Task.Run(() => controller.ReadControlModeAnglePidPGain(axis));
            var xyCloseLoopD = await Task.Run(() => controller.ReadControlModeAnglePidDGain(axis));
            // The gains are bundled into one close-loop object and passed to the channel together
            // with the system name.
            var xyCloseLoop = new XyConfigFileCloseLoop(xyCloseLoopI, xyCloseLoopP, xyCloseLoopD);
            return new ConfigFileControlModeStageSingleChannel(selectedSystem, xyCloseLoop);
        }

        /// <summary>
        /// Returns the offset and scale for one axis. These two values are the only ones read from
        /// the device for this stage.
        /// </summary>
        private async Task<ConfigFileInputConditioningStageSingleChannel> ReadInputConditioningSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The Input Conditioning stage doesn't have selector for the stage system. Therefore the system always is the scale and offset setup.
            // The parameter can only be read from the configuration file and not from the device.
            var selectedInputConditioningSystemEnum = ConfigFileInputConditioningStageSingleChannel.EInputConditioningStageSystems.ScaleAndOffset.ToString();

            // The offset is read before the scale, and the constructor below takes them in that
            // order.
            var offsetAndScalingOffset = await Task.Run(() => controller.ReadInputConditioningOffsetAndScaleOffset(axis));
            var offsetAndScaleScale = await Task.Run(() => controller.ReadInputConditioningOffsetAndScaleScale(axis));

            // The offset and scale are bundled into one object, and the channel then pairs it with
            // the fixed ScaleAndOffset name.
            var offsetAndScaling = new ConfigFileInputConditioningOffsetAndScaling(offsetAndScalingOffset, offsetAndScaleScale);
            return new ConfigFileInputConditioningStageSingleChannel(selectedInputConditioningSystemEnum, offsetAndScaling);
        }

        /// <summary>
        /// Reads all three input systems for one axis, including the ones that are not active. This
        /// lets an export or import carry every system's parameters.
        /// </summary>
        private async Task<ConfigFileInputSignalStageSingleChannel> ReadInputSignalStageSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The active input system is kept as a name string, and the write side parses it back
            // into EmrE2InputStageSystems.
            var selectedInputSignalStageSystemEnum = await Task.Run(() => controller.ReadActiveInputStageSystem(axis).ToString());

            // The USB UART system holds a current and an angle value. The angle is stored in the
            // property named Xy.
            var usbUartSystemCurrent = await Task.Run(() => controller.ReadInputSignalCurrent(axis));
            var usbUartSystemXy = await Task.Run(() => controller.ReadInputSignalAngle(axis));
            var usbUartSystem = new ConfigFileInputSignalUsbUartSystem(usbUartSystemCurrent, usbUartSystemXy);

            // The waveform shape is turned into its name string. SetInputSignalStageSingleChannel
            // parses it back into EWaveformShape and casts it to int for the device DTO.
            var signalGeneratorSystemShape = (await Task.Run(() => controller.ReadInputSignalSignalGeneratorShape(axis))).ToString();
            // The signal generator's remaining values are read one call at a time, in the order
            // the constructor below takes them.
            var signalGeneratorSystemFrequency = await Task.Run(() => controller.ReadInputSignalSignalGeneratorFrequency(axis));
            var signalGeneratorSystemAmplitude = await Task.Run(() => controller.ReadInputSignalSignalGeneratorAmplitude(axis));
            var signalGeneratorSystemOffset = await Task.Run(() => controller.ReadInputSignalSignalGeneratorOffset(axis));
            var signalGeneratorSystemPhaseDelay = await Task.Run(() => controller.ReadInputSignalSignalGeneratorPhaseDelay(axis));
            var signalGeneratorSystemRunning = await Task.Run(() => controller.ReadInputSignalSignalGeneratorRunning(axis));
            // The unit value is passed on as read, with no string conversion. The write side sends
            // it back in a separate call.
            var signalGeneratorSystemUnitTypeEnum = await Task.Run(() => controller.ReadInputSignalSignalGeneratorUnit(axis));
            var signalGeneratorSystem = new ConfigFIleInputSignalSignalGenerator(
                signalGeneratorSystemShape, 
                signalGeneratorSystemFrequency, 
                signalGeneratorSystemAmplitude, 
                signalGeneratorSystemOffset, 
                signalGeneratorSystemPhaseDelay, 
                signalGeneratorSystemRunning, 
                signalGeneratorSystemUnitTypeEnum);

            // The arbitrary vector stores only its running state, sample rate and unit. No vector
            // data is read.
            var arbitraryVectorSystemRunning = await Task.Run(() => controller.ReadInputSignalArbitraryVectorRunning(axis));
            var arbitraryVectorSystemSampleFrequency = await Task.Run(() => controller.ReadInputSignalArbitraryVectorSampleRate(axis));
            var arbitraryVectorSystemUnitType = await Task.Run(() => controller.ReadInputSignalArbitraryVectorUnit(axis));
            var arbitraryVectorSystem = new ConfigFileInputSignalArbitraryVector(
                arbitraryVectorSystemRunning, 
                arbitraryVectorSystemSampleFrequency, 
                arbitraryVectorSystemUnitType);

            // The selected system name is passed first, then the USB UART, signal generator and
            // arbitrary vector systems.
            return new ConfigFileInputSignalStageSingleChannel(selectedInputSignalStageSystemEnum, usbUartSystem, signalGeneratorSystem, arbitraryVectorSystem);
        }

        /// <summary>
        /// Builds a placeholder configuration with empty system names, zero numbers and false
        /// running flags. The model can then be bound before the first device read.
        /// </summary>
        private MrE2ConfigFile MrE2ConfigFileInit()
        {
            // Each axis gets its own instances instead of a shared object, so later changes to one
            // axis cannot show up in the other.
            var inputSignalStageChannelXArbitraryVector = new ConfigFileInputSignalArbitraryVector(false, 0, 0);
            // An empty string for the shape, zero for every number, false for running and 0 for
            // the unit.
            var inputSignalStageChannelXSignalGenerator = new ConfigFIleInputSignalSignalGenerator("", 0, 0, 0, 0, false, 0);
            var inputSignalStageChannelXUsbUart = new ConfigFileInputSignalUsbUartSystem(0, 0);
            var inputSignalStageChannelYArbitraryVector = new ConfigFileInputSignalArbitraryVector(false, 0, 0);
            var inputSignalStageChannelYSignalGenerator = new ConfigFIleInputSignalSignalGenerator("", 0, 0, 0, 0, false, 0);
            var inputSignalStageChannelYUsbUart = new ConfigFileInputSignalUsbUartSystem(0, 0);
            // The empty string takes the place of the selected system name.
            var inputSignalStageChannelX = new ConfigFileInputSignalStageSingleChannel(
                "", 
                inputSignalStageChannelXUsbUart, 
                inputSignalStageChannelXSignalGenerator, 
                inputSignalStageChannelXArbitraryVector);
            var inputSignalStageChannelY = new ConfigFileInputSignalStageSingleChannel(
                "", 
                inputSignalStageChannelYUsbUart, 
                inputSignalStageChannelYSignalGenerator, 
                inputSignalStageChannelYArbitraryVector);
            // The channels go in as X then Y, the same order ReadCurrentConfiguration uses.
            var inputSignalStage = new ConfigFileInputSignalStage(inputSignalStageChannelX, inputSignalStageChannelY);

            // The offset and scale both start at zero.
            var inputConditioningStageChannelXOffsetScaling = new ConfigFileInputConditioningOffsetAndScaling(0, 0);
            var inputConditioningStageChannelYOffsetScaling = new ConfigFileInputConditioningOffsetAndScaling(0, 0);
            // The selected system name is empty here, unlike a device read, which always sets the
            // ScaleAndOffset name.
            var inputConditioningStageChannelX = new ConfigFileInputConditioningStageSingleChannel("", inputConditioningStageChannelXOffsetScaling);
            var inputConditioningStageChannelY = new ConfigFileInputConditioningStageSingleChannel("", inputConditioningStageChannelYOffsetScaling);
            var inputConditioningStage = new ConfigFileInputConditioningStage(inputConditioningStageChannelX, inputConditioningStageChannelY);

            // All three PID gains start at zero.
            var controlModeStageChannelXCloseLoop = new XyConfigFileCloseLoop(0, 0, 0);
            var controlModeStageChannelYCloseLoop = new XyConfigFileCloseLoop(0, 0, 0);
            var controlModeChannelX = new ConfigFileControlModeStageSingleChannel("", controlModeStageChannelXCloseLoop);
            var controlModeChannelY = new ConfigFileControlModeStageSingleChannel("", controlModeStageChannelYCloseLoop);
            var controlModeStage = new ConfigFileControlModeStage(controlModeChannelX, controlModeChannelY);

            // All four output limits start at zero for both axes.
            var outputStageChannelXLinearStage = new ConfigFileOutputSignalLinearOutputStage(0, 0, 0, 0);
            var outputStageChannelYLinearStage = new ConfigFileOutputSignalLinearOutputStage(0, 0, 0, 0);
            var outputStageChannelX = new ConfigFileOutputStageSingleChannel("", outputStageChannelXLinearStage);
            var outputStageChannelY = new ConfigFileOutputStageSingleChannel("", outputStageChannelYLinearStage);
            var outputStage = new ConfigFileOutputStage(outputStageChannelX, outputStageChannelY);

            // Returns the stages in the same constructor order as ReadCurrentConfiguration, so
            // both produce the same structure.
            return new MrE2ConfigFile(inputSignalStage, inputConditioningStage, controlModeStage, outputStage);
        }

        /// <summary>
        /// Exports only the model's configuration and sends nothing to the device.
        /// </summary>
        private void ExportSnapshotConfigFile()
        {
            // The manager reports the outcome as a bool, which picks which notification is shown.
            bool exportSuccess = _importExportManager.ExportConfigFile(Model.MrE2ConfigFile);
            if (exportSuccess)
            {
                // The same duration, 5000, is passed for every notification in this file.
                ShowNotification(Localization.ExportSuccess, ENotificationType.Success, 5000);
            }
            else
            {
                // A false result shows the error notification.
                ShowNotification(Localization.ExportFailed, ENotificationType.Error, 5000);
            }
        }

        /// <summary>
        /// The model is changed only when the manager returns a configuration. A null result leaves
        /// it untouched.
        /// </summary>
        private async void ImportSnapshotConfigFile()
        {
            // Returns the parsed file content, or null, which leads to the failure branch below.
            var mrE2ConfigFile = _importExportManager.ImportConfigFile();

            if (mrE2ConfigFile != null)
            {
                // The model takes the imported configuration before the device write. If the write
                // throws, the view still shows the imported values.
                Model.MrE2ConfigFile = mrE2ConfigFile;
                PropagateModelChange(Model);
                try
                {
                    // UpdateDeviceConfiguration reads from Model.MrE2ConfigFile, so it must run
                    // after the assignment above. Any exception thrown on the worker is caught
                    // below.
                    await Task.Run(() => UpdateDeviceConfiguration());
                    ShowNotification(Localization.ImportSuccess, ENotificationType.Success, 5000);
                }
                catch (Exception)
                {
                    // This catches a failure at any point during the device write. The writes
                    // already made before the exception are not undone.
                    ShowNotification(Localization.ImportFailed, ENotificationType.Error, 5000);
                }
            }
            else
            {
                // A null import leads to the same failure notification as a failed device write.
                ShowNotification(Localization.ImportFailed, ENotificationType.Error, 5000);
            }
        }

        /// <summary>
        /// This function will send all stored parameter (aka file content) to the SMPS.
        /// </summary>
        private void UpdateDeviceConfiguration()
        {
            // get the controller for communication
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            #region Input Signal
            /* Channel X */
            SetInputSignalStageSingleChannel(controller, EAxis.EAxis_0);

            /* Channel Y */
            SetInputSignalStageSingleChannel(controller, EAxis.EAxis_1);
            #endregion Input Signal

            #region Input Conditioning
            /* Channel X */
            SetInputConditioningStageSingleChannel(controller, EAxis.EAxis_0);

            /* Channel Y */
            SetInputConditioningStageSingleChannel(controller, EAxis.EAxis_1);
            #endregion Input Conditioning

            #region Control Mode

            /* Channel X */
            SetControlModeStageSingleChannel(controller, EAxis.EAxis_0);

            /* Channel Y */
            SetControlModeStageSingleChannel(controller, EAxis.EAxis_1);
            #endregion Control Mode

            #region Output Signal
            /* Channel X */
            SetOutputSignalStageSingleChannel(controller, EAxis.EAxis_0);

            /* Channel Y */
            SetOutputSignalStageSingleChannel(controller, EAxis.EAxis_1);
            #endregion Output Signal
        }

        /// <summary>
        /// Writes the four output stage limits for one axis. Each write is sent in turn.
        /// </summary>
        private void SetOutputSignalStageSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // EAxis_0 takes channel X, and any other axis takes channel Y.
            var singleChannel = axis == EAxis.EAxis_0 ? Model.MrE2ConfigFile.OutputStage.ChannelX : Model.MrE2ConfigFile.OutputStage.ChannelY;

            // set the output stage current limit
            controller.WriteLinearOutputStageCurrentLimit(axis, singleChannel.LinearOutputStageSystem.CurrentLimit);
            // set the average limit period
            controller.WriteLinearOutputStageAverageLimitPeriod(axis, singleChannel.LinearOutputStageSystem.AverageLimitPeriod);
            // set the average limit sum
            controller.WriteLinearOutputStageAverageLimitSum(axis, singleChannel.LinearOutputStageSystem.AverageLimitSum);
            // set the cooldown period
            controller.WriteLinearOutputStageCooldownPeriod(axis, singleChannel.LinearOutputStageSystem.CooldownPeriod);
        }

        /// <summary>
        /// Writes the control mode system and the three PID gains for one axis. Each write is
        /// sent in turn.
        /// </summary>
        private void SetControlModeStageSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The axis chooses the channel in the same way as in the output stage.
            var singleChannel = axis == EAxis.EAxis_0 ? Model.MrE2ConfigFile.ControlModeStage.ChannelX : Model.MrE2ConfigFile.ControlModeStage.ChannelY;
            // The stored name string is turned back into EMrE2ControlModeSystems by enum name. The
            // parse result is ignored, and controlMode holds whatever the out parameter gets.
            Enum.TryParse(singleChannel.SelectedSystem, out EMrE2ControlModeSystems controlMode);

            // Change the currently active control mode stage system
            controller.ChangeActiveControlModeStageSystem(controlMode, axis);
            // Write the dGain of the Pid angle system
            controller.WriteControlModeAnglePidDGain(axis, singleChannel.XyCloseLoop.Dgain);
            // Write the iGain of the PID angle system
            controller.WriteControlModeAnglePidIGain(axis, singleChannel.XyCloseLoop.Igain);
            // Write the pGain of the PID angle system
            controller.WriteControlModeAnglePidPGain(axis, singleChannel.XyCloseLoop.Pgain);
        }

        /// <summary>
        /// Writes the offset and scale for one axis. Each write is sent in turn.
        /// </summary>
        private void SetInputConditioningStageSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The axis chooses the channel from the imported input conditioning stage.
            var singleChannel = axis == EAxis.EAxis_0 ? Model.MrE2ConfigFile.InputConditioningStage.ChannelX : Model.MrE2ConfigFile.InputConditioningStage.ChannelY;

            // Write the Offset and Scale parameter for the Offset and Scale system
            controller.WriteInputConditioningOffsetAndScaleOffset(axis, singleChannel.OffsetAndScalingSystem.Offset);
            // The scale is written after the offset. The system itself is never switched here,
            // because the device has no selector for this stage.
            controller.WriteInputConditioningOffsetAndScaleScale(axis, singleChannel.OffsetAndScalingSystem.Scale);
        }

        /// <summary>
        /// Writes all input signal systems for one axis, then switches the active system. Each
        /// write is sent in turn.
        /// </summary>
        private void SetInputSignalStageSingleChannel(IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The axis chooses the channel from the imported input signal stage.
            var singleChannel = axis == EAxis.EAxis_0 ? Model.MrE2ConfigFile.InputSignalStage.ChannelX : Model.MrE2ConfigFile.InputSignalStage.ChannelY;
            // The shape name is parsed back into EWaveformShape, then cast to int for the
            // generator DTO.
            Enum.TryParse(singleChannel.SignalGeneratorSystem.Shape, out EWaveformShape shape);
            // The stored system name is parsed here. It is applied last, after every system's
            // parameters have been written.
            Enum.TryParse(singleChannel.SelectedSystem, out EmrE2InputStageSystems activeSystem);

            // Current and angle from the USB UART system
            controller.WriteInputSignalCurrent(axis, singleChannel.UsbUartSystem.Current);
            // The Xy property holds the value that ReadInputSignalAngle filled during a device
            // read.
            controller.WriteInputSignalAngle(axis, singleChannel.UsbUartSystem.Xy);

            // shape, frequency, amplitude, offset, phase delay and state of the signal generator
            controller.WriteInputSignalSignalGenerator(new SignalGeneratorValuesDto(singleChannel.SignalGeneratorSystem.Amplitude, singleChannel.SignalGeneratorSystem.Frequency, singleChannel.SignalGeneratorSystem.Offset, singleChannel.SignalGeneratorSystem.PhaseDelay, (int)shape, singleChannel.SignalGeneratorSystem.IsRunning), axis);
            // The unit is not part of the generator DTO, so it is sent in a separate call after
            // it.
            controller.WriteInputSignalSignalGeneratorUnit(axis, singleChannel.SignalGeneratorSystem.UnitType);

            // sample frequency, state and unit of the arbitrary vector
            controller.WriteInputSignalArbitraryVectorSampleRate(axis, singleChannel.ArbitraryVectorSystem.SampleFrequency);
            // The sample rate and unit are written before the running state.
            controller.WriteInputSignalArbitraryVectorUnit(axis, singleChannel.ArbitraryVectorSystem.UnitType);
            // The running flag is the last arbitrary vector write, after its rate and unit are
            // set.
            controller.WriteInputSignalArbitraryVectorRunning(axis, singleChannel.ArbitraryVectorSystem.IsRunning);

            // activate the selected stage 
            controller.ChangeActiveInputStageSystem(axis, activeSystem);
        }



        #endregion ---- private methods ----
    }
}
