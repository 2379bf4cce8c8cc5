/*
 * Drives a start/stop vector pattern demo through one button whose command and caption both follow
 * the DemoStarted state reported by the model.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using MrE2Module.Resources.Localization;
using Prism.Commands;
using System.Windows.Input;

namespace MrE2Module.Mvvm.ViewModels
{
    public class VectorPatternDemoViewModel : AbstractWidgetViewModel<IVectorPatternDemoViewExecutor, VectorPatternDemoModel, VectorPatternDemoViewModel>
    {
        public ICommand DemoCommand { get; set; }

        private bool _demoStarted;
        public bool DemoStarted
        {
            get => _demoStarted;
            set => SetProperty(ref _demoStarted, value);
        }
        private string _buttonText;
        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        public VectorPatternDemoViewModel()
        {
            DemoCommand = new DelegateCommand(ToggleStartStopTest);
        }

        /// <summary>
        /// Decides from the last DemoStarted reported by the model rather than flipping a local
        /// flag; the executor reports the new state back through OnViewExecutorChange.
        /// </summary>
        private void ToggleStartStopTest()
        {
            if(DemoStarted)
            {
                ViewExecutorModule.StopDemo();
            }
            else
            {
                ViewExecutorModule.StartDemo();
            }
        }

        public override void OnViewExecutorChange(VectorPatternDemoModel model)
        {
            if(model == null)
            {
                return;
            }

            DemoStarted = model.DemoStarted;
            // The caption names the opposite action, so a running demo offers Stop and an idle one
            // offers Start, using localized strings.
            ButtonText = model.DemoStarted ? Localization.StopDemo : Localization.StartDemo;
        }
    }
}
