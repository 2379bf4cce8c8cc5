/*
 * Coordinates the output-signal widget. It holds the list of selectable signals, the chosen signal
 * per axis and the real-time switch, and owns one linear-output-stage child view model for X and
 * one for Y, injected by name. PostConstructor initializes both children and makes the parent
 * model's X and Y sub-models the children's executor models, and the pairing list ties each child
 * to its sub-model. The toggle command writes values only for axes whose selection is the linear
 * output stage.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Input;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Mvvm.ViewExecutors.OutputStage;
using MrE2Module.Resources.Localization;
using MrE2ModuleSdk.Dto;
using Unity;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace MrE2Module.Mvvm.ViewModels.OutputStage
{
    public class OutputSignalViewModel : AbstractWidgetViewModel<IOutputSignalViewExecutor, OutputSignalModel, OutputSignalViewModel>
    {
        public ICommand ToggleRunningCommand { get; set; } 
        private ImmutableList<string> _outputSignals;
        private string _selectedOutputSignalX;
        private string _selectedOutputSignalY;
        /// <summary>
        /// Starts true so the start button shows before the first executor update. After that,
        /// OnViewExecutorChange keeps it the inverse of the model's real-time flag.
        /// </summary>
        private bool _isStartButtonVisibleAndEnabled = true;
        private bool _isRealTimeInputEnabled;

        public OutputSignalViewModel()
        {
            ToggleRunningCommand = new DelegateCommand(SetToDevice);
        }

        public void SetToDevice()
        {
            // Only an axis whose selection equals the localized linear output stage name gets its
            // values written. Any other selection, or none yet, skips that axis.
            if (string.Equals(SelectedOutputSignalX, Localization.LinearOutputStage))
                LinearOutputStageViewModelX.WriteValuesToDevice();
            if (string.Equals(SelectedOutputSignalY, Localization.LinearOutputStage))
                LinearOutputStageViewModelY.WriteValuesToDevice();
        }

        [Dependency("OutputSignalLinearOutputStageViewModelX")]
        public OutputSignalLinearOutputStageViewModel LinearOutputStageViewModelX { get; set; }
        [Dependency("OutputSignalLinearOutputStageViewModelY")]
        public OutputSignalLinearOutputStageViewModel LinearOutputStageViewModelY { get; set; }

        public ImmutableList<string> OutputSignals
        {
            get => _outputSignals;
            set => SetProperty(ref _outputSignals, value);
        }

        public bool IsStartButtonVisibleAndEnabled
        {
            get => _isStartButtonVisibleAndEnabled;
            set => SetProperty(ref _isStartButtonVisibleAndEnabled, value);
        }

        public bool IsRealTimeInputEnabled
        {
            get => _isRealTimeInputEnabled;
            set
            {
                // The executor is told about every assignment, even one that repeats the current
                // value, and before the property change is raised.
                ViewExecutorModule.ToggleRealTime(value);
                SetProperty(ref _isRealTimeInputEnabled, value);
            }
        }

        public string SelectedOutputSignalX
        {
            get => _selectedOutputSignalX;
            set
            {
                // The equality check stops a repeated selection from calling SelectionChanged
                // again. This matters when OnViewExecutorChange copies the model's selections
                // back.
                if (_selectedOutputSignalX != value)
                {
                    SetProperty(ref _selectedOutputSignalX, value);
                    ViewExecutorModule.SelectionChanged(value, EAxis.X);
                }
            }
        }

        public string SelectedOutputSignalY
        {
            get => _selectedOutputSignalY;
            set
            {
                if (_selectedOutputSignalY != value)
                {
                    SetProperty(ref _selectedOutputSignalY, value);
                    ViewExecutorModule.SelectionChanged(value, EAxis.Y);
                }
            }
        }

        /// <summary>
        /// Pairs each view model with the model it reflects: this one with the whole model, and
        /// each child with the sub-model that PostConstructor took from that child's executor.
        /// </summary>
        protected override IList<(Func<OutputSignalViewModel, IWidgetViewModel>, Func<OutputSignalModel, AbstractWidgetModel>)>
            ViewModelsFunctionEventList =>
            new List<(Func<OutputSignalViewModel, IWidgetViewModel>, Func<OutputSignalModel, AbstractWidgetModel>)>()
            {
                (a => a, a => a),
                (a => a.LinearOutputStageViewModelX, a => a.LinearOutputStageX),
                (a => a.LinearOutputStageViewModelY, a => a.LinearOutputStageY)
            };

        /// <summary>
        /// Order matters here. The children's platform executors and then the children are
        /// post-constructed first. Next, the parent model takes those same model objects as its X
        /// and Y sub-models. Only then does the base post-construction run.
        /// </summary>
        public override void PostConstructor()
        {
            LinearOutputStageViewModelX.ViewExecutorPlatform.PostConstructor();
            LinearOutputStageViewModelY.ViewExecutorPlatform.PostConstructor();
            LinearOutputStageViewModelX.PostConstructor();
            LinearOutputStageViewModelY.PostConstructor();
            ViewExecutorModule.Model.LinearOutputStageX = LinearOutputStageViewModelX.ViewExecutorModule.Model;
            ViewExecutorModule.Model.LinearOutputStageY = LinearOutputStageViewModelY.ViewExecutorModule.Model;
            base.PostConstructor();
        }

        public override void PostRegistration()
        {
            // Passes registration on to both children, each of which binds its axis and loads
            // device values; no base call is made here.
            LinearOutputStageViewModelX.PostRegistration();
            LinearOutputStageViewModelY.PostRegistration();
        }

        public override void OnViewExecutorChange(OutputSignalModel model)
        {
            if (model == null)
                return;

            OutputSignals = model.OutputSignals;
            // Selections go through the setters, so SelectionChanged fires only for a selection
            // that actually changed.
            SelectedOutputSignalX = model.SelectedOutputSignalX;
            SelectedOutputSignalY = model.SelectedOutputSignalY;

            // The start button is hidden whenever real-time input is on, because values go live
            // then. The flag changes only when real-time differs, and the setter notifies the
            // executor again. The button follows the model on every update, also when it echoes
            // a real-time value the user already set.
            if (IsRealTimeInputEnabled != model.IsRealTime)
            {
                IsRealTimeInputEnabled = model.IsRealTime;
            }
            IsStartButtonVisibleAndEnabled = !model.IsRealTime;
        }
    }
}
