/*
 * Toolbox panel of systems. It keeps the main systems list and a separate list of other systems.
 * Its commands ask the executor to add a system to the dashboard, toggle collapse or close all.
 * Each model update copies the lists, expanded state, icon and header look into the bound
 * properties, skipping any that already match.
 */
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using Prism.Commands;
using System.Collections.Immutable;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{
    public class SystemsViewModel : AbstractToolboxViewModel<ISystemsViewExecutor, SystemsModel, SystemState>
    {
        /// <summary>
        /// Backing store for OtherSystemsList; it is set through SetProperty so the view is
        /// notified when a new list arrives.
        /// </summary>
        private ImmutableList<SystemState> _otherSystemsList;

        public ICommand AddSystemToDashboardCommand { get; set; }

        public ICommand CloseAllCommand { get; set; }

        public SystemsViewModel() : base()
        {
            // The system comes in as the command parameter and is passed on unchanged.
            AddSystemToDashboardCommand = new DelegateCommand<SystemState>((system) =>
            {
                ViewExecutor.AddNotExistingWidget(system);
            });

            CollapseCommand = new DelegateCommand(() =>
            {
                ViewExecutor.ToggleSystemsCollapse();
            });

            CloseAllCommand = new DelegateCommand(() =>
            {
                ViewExecutor.CloseAll();
            });
        }

        public ImmutableList<SystemState> OtherSystemsList
        {
            get => _otherSystemsList;
            set => SetProperty(ref _otherSystemsList, value);
        }

        protected override void OnViewExecutorChange(SystemsModel model)
        {

            // ImmutableList has no == overload, so the lists compare by reference. A new instance
            // with the same items is still assigned, while the same instance is skipped.
            if (List != model.SystemsStagesList)
            {
                List = model.SystemsStagesList;
            }

            if (OtherSystemsList != model.OtherSystemsList)
            {
                OtherSystemsList = model.OtherSystemsList;
            }

            // The scalar header and state values compare by value, so only real differences are
            // assigned.
            if (Expanded != model.Expanded)
            {
                Expanded = model.Expanded;
            }

            if (CollapsePackIconKind != model.IconKind)
            {
                CollapsePackIconKind = model.IconKind;
            }

            if(HeaderIconsVisibility != model.HeaderIconsVisibility)
            {
                HeaderIconsVisibility = model.HeaderIconsVisibility;
            }

            if(HeaderOrientation != model.HeaderOrientation)
            {
                HeaderOrientation = model.HeaderOrientation;
            }

            if (HeaderShadow != model.HeaderShadow)
            {
                HeaderShadow = model.HeaderShadow;
            }

            if (HeaderBorderThickness != model.HeaderBorderThickness)
            {
                HeaderBorderThickness = model.HeaderBorderThickness;
            }

            if (HeaderPaddingThickness != model.HeaderPaddingThickness)
            {
                HeaderPaddingThickness = model.HeaderPaddingThickness;
            }
        }
    }
}
