/*
 * Presents numbered snapshot slots to the view and forwards the user's choices to the snapshot
 * executor. Commands and two setters send work to ViewExecutorModule, while OnViewExecutorChange
 * pulls a model back in: it rebuilds the slot list when the count changes, decides whether storing
 * is enabled, and copies the startup slot and the selected system of channels X and Y for four
 * config stages. The view counts slots from 1, but the load, save and set-startup calls pass the
 * number minus one, while the two change notifications pass it unchanged.
 */
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace MrE2Module.Mvvm.ViewModels
{
    public class SnapshotManagerViewModel :
        AbstractWidgetViewModel<ISnapshotManagerViewExecutor, SnapshotManagerModel, SnapshotManagerViewModel>
    {
        private int _snapshotNumber;
        private int _startupSnapshotNumber;
        private bool _isStoreEnabled;
        private string _inputSignalStageChannelXSelectedSystem;
        private string _inputSignalStageChannelYSelectedSystem;
        private string _inputConditioningStageChannelXSelectedSystem;
        private string _inputConditioningStageChannelYSelectedSystem;
        private string _controlModeStageChannelXSelectedSystem;
        private string _controlModeStageChannelYSelectedSystem;
        private string _outputSignalStageChannelXSelectedSystem;
        private string _outputSignalStageChannelYSelectedSystem;
        /// <summary>
        /// Starts empty, so the first model with a nonzero NumberOfSnapshots always triggers a
        /// rebuild in OnViewExecutorChange.
        /// </summary>
        private ObservableCollection<int> _snapshotNumberOptions = new ObservableCollection<int>();

        public SnapshotManagerViewModel()
        {
            // Slot numbers are 1-based in the view and shifted to an index here, so choosing slot
            // 3 loads index 2. Save uses the same index and a constant false as its second
            // argument.
            LoadSnapshotCommand = new DelegateCommand(() => { ViewExecutorModule.LoadSnapshot(SnapshotNumber - 1); });
            SaveSnapshotCommand = new DelegateCommand(() => { ViewExecutorModule.SaveSnapshot(SnapshotNumber - 1, false); });
            // Set-startup reads StartupSnapshotNumber, not SnapshotNumber, so it can target a
            // different slot from load and save.
            SetStartUpSnapshotCommand = new DelegateCommand(() => { ViewExecutorModule.SetStartupSnapshot(StartupSnapshotNumber - 1); });
        }

        public ICommand LoadSnapshotCommand { get; set; }
        public ICommand SaveSnapshotCommand { get; set; }
        public ICommand SetStartUpSnapshotCommand { get; set; }

        public ObservableCollection<int> SnapshotNumberOptions
        {
            get => _snapshotNumberOptions;
            set => SetProperty(ref _snapshotNumberOptions, value);
        }

        /// <summary>
        /// The eight SelectedSystem strings are filled only from the model's config file in
        /// OnViewExecutorChange, and nothing in this class sends them back to the executor.
        /// </summary>
        public string InputSignalStageChannelXSelectedSystem
        {
            get => _inputSignalStageChannelXSelectedSystem;
            set => SetProperty(ref _inputSignalStageChannelXSelectedSystem, value);
        }

        public string InputSignalStageChannelYSelectedSystem
        {
            get => _inputSignalStageChannelYSelectedSystem;
            set => SetProperty(ref _inputSignalStageChannelYSelectedSystem, value);
        }

        public string InputConditioningStageChannelXSelectedSystem
        {
            get => _inputConditioningStageChannelXSelectedSystem;
            set => SetProperty(ref _inputConditioningStageChannelXSelectedSystem, value);
        }

        public string InputConditioningStageChannelYSelectedSystem
        {
            get => _inputConditioningStageChannelYSelectedSystem;
            set => SetProperty(ref _inputConditioningStageChannelYSelectedSystem, value);
        }

        public string ControlModeStageChannelXSelectedSystem
        {
            get => _controlModeStageChannelXSelectedSystem;
            set => SetProperty(ref _controlModeStageChannelXSelectedSystem, value);
        }

        public string ControlModeStageChannelYSelectedSystem
        {
            get => _controlModeStageChannelYSelectedSystem;
            set => SetProperty(ref _controlModeStageChannelYSelectedSystem, value);
        }

        public string OutputSignalStageChannelXSelectedSystem
        {
            get => _outputSignalStageChannelXSelectedSystem;
            set => SetProperty(ref _outputSignalStageChannelXSelectedSystem, value);
        }

        public string OutputSignalStageChannelYSelectedSystem
        {
            get => _outputSignalStageChannelYSelectedSystem;
            set => SetProperty(ref _outputSignalStageChannelYSelectedSystem, value);
        }

        public int SnapshotNumber
        {
            get => _snapshotNumber;
            set
            {
                // Only a real change reaches the executor, and it receives the 1-based number,
                // unlike the commands, which subtract one. This also fires when
                // OnViewExecutorChange resets the selection to the first slot.
                if (SetProperty(ref _snapshotNumber, value))
                {
                    ViewExecutorModule.SnapshotNumberChanged(_snapshotNumber);
                }
            }
        }

        public int StartupSnapshotNumber
        {
            get => _startupSnapshotNumber;
            set
            {
                // Same rule as SnapshotNumber; because OnViewExecutorChange assigns through this
                // setter, a startup number that changes on the model side is reported back to the
                // executor as well.
                if (SetProperty(ref _startupSnapshotNumber, value))
                {
                    ViewExecutorModule.StartupSnapshotNumberChanged(_startupSnapshotNumber);
                }
            }
        }

        public bool IsStoreEnabled
        {
            get => _isStoreEnabled;
            set => SetProperty(ref _isStoreEnabled, value);
        }

        public override void OnViewExecutorChange(SnapshotManagerModel model)
        {
            // Rebuilds only when the slot count differs: for 4 slots the options become 1, 2, 3, 4
            // and the selection goes back to 1. With an unchanged count, the user's selection is
            // kept.
            if (SnapshotNumberOptions.Count != model.NumberOfSnapshots)
            {
                SnapshotNumberOptions =
                    new ObservableCollection<int>(Enumerable.Range(1, model.NumberOfSnapshots));
                SnapshotNumber = SnapshotNumberOptions.First();
            }

            // Storing follows the model's SnapshotNumber, not the view's selection: model slot 1
            // disables it, and any other value enables it.
            if (model.SnapshotNumber == 1)
            {
                IsStoreEnabled = false;
            }
            else
            {
                IsStoreEnabled = true;
            }

            // The comparison means the setter, and with it the executor call, runs only when the
            // model holds a different value.
            if (StartupSnapshotNumber != model.StartupSnapshotNumber)
            {
                StartupSnapshotNumber = model.StartupSnapshotNumber;
            }

            // Each pair below copies one channel's selected system from the config; the
            // output-signal properties read from the config's OutputStage.
            if (InputSignalStageChannelXSelectedSystem != model.MrE2ConfigFile.InputSignalStage.ChannelX.SelectedSystem)
            {
                InputSignalStageChannelXSelectedSystem = model.MrE2ConfigFile.InputSignalStage.ChannelX.SelectedSystem;
            }

            if (InputSignalStageChannelYSelectedSystem != model.MrE2ConfigFile.InputSignalStage.ChannelY.SelectedSystem)
            {
                InputSignalStageChannelYSelectedSystem = model.MrE2ConfigFile.InputSignalStage.ChannelY.SelectedSystem;
            }

            if (InputConditioningStageChannelXSelectedSystem != model.MrE2ConfigFile.InputConditioningStage.ChannelX.SelectedSystem)
            {
                InputConditioningStageChannelXSelectedSystem = model.MrE2ConfigFile.InputConditioningStage.ChannelX.SelectedSystem;
            }

            if (InputConditioningStageChannelYSelectedSystem != model.MrE2ConfigFile.InputConditioningStage.ChannelY.SelectedSystem)
            {
                InputConditioningStageChannelYSelectedSystem = model.MrE2ConfigFile.InputConditioningStage.ChannelY.SelectedSystem;
            }

            if (ControlModeStageChannelXSelectedSystem != model.MrE2ConfigFile.ControlModeStage.ChannelX.SelectedSystem)
            {
                ControlModeStageChannelXSelectedSystem = model.MrE2ConfigFile.ControlModeStage.ChannelX.SelectedSystem;
            }

            if (ControlModeStageChannelYSelectedSystem != model.MrE2ConfigFile.ControlModeStage.ChannelY.SelectedSystem)
            {
                ControlModeStageChannelYSelectedSystem = model.MrE2ConfigFile.ControlModeStage.ChannelY.SelectedSystem;
            }

            if (OutputSignalStageChannelXSelectedSystem != model.MrE2ConfigFile.OutputStage.ChannelX.SelectedSystem)
            {
                OutputSignalStageChannelXSelectedSystem = model.MrE2ConfigFile.OutputStage.ChannelX.SelectedSystem;
            }

            if (OutputSignalStageChannelYSelectedSystem != model.MrE2ConfigFile.OutputStage.ChannelY.SelectedSystem)
            {
                OutputSignalStageChannelYSelectedSystem = model.MrE2ConfigFile.OutputStage.ChannelY.SelectedSystem;
            }
        }
        public override void PostRegistration()
        {
            // Runs once registration is done. Until a model arrives, the slot numbers stay 0, the
            // option list stays empty, the strings stay null and storing stays disabled.
            ViewExecutorModule.ReadValues();
        }
    }
}
