/*
 * Toolbox panel listing electronics with one selected item. Its commands forward add, disconnect,
 * collapse, rename, error display and opening a properties widget to the view executor. On each
 * model update the list is replaced only when the comparer finds a difference, and the expanded
 * state, icon and header look are copied. The selection is synced through TryUpdateSelectedItem
 * without calling the executor. Selection changes from the view go through SelectedItemChanged,
 * which does tell the executor.
 */
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using Prism.Commands;
using System.Linq;
using System.Windows.Input;
using BelnoVia.Resources.Localization;
using GeneralModuleUi.Dto;
using LorsaLix.Dtos;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.ViewModel
{

    public class ElectronicsViewModel : AbstractToolboxWithSelectedViewModel<IElectronicsViewExecutor, ElectronicsModel, ElectronicItemState>
    {
        public ICommand AddElectronicCommand { get; set; }
        public ICommand DisconnectAllElectronicsCommand { get; set; }
        public ICommand DisconnectElectronicCommand { get; set; }
        public ICommand ShowErrorCommand { get; set; }
        public ElectronicsViewModel() : base()
        {
            AddElectronicCommand = new DelegateCommand(() => ViewExecutor.AddElectronic());

            DisconnectAllElectronicsCommand = new DelegateCommand(() => ViewExecutor.DisconnectAll());

            CollapseCommand = new DelegateCommand(() => ViewExecutor.ToggleElectronicsCollapse());

            OpenRenameDialogCommand = new RelayDialogCommand(OnOpenRenameDialog);

            DisconnectElectronicCommand = new DelegateCommand(() => ViewExecutor.Disconnect(Selected, true));

            // Every press builds the same fixed entity id with the localized Properties name, so
            // repeated presses target one properties widget entry.
            ShowPropetiesCommand = new DelegateCommand(() => ViewExecutor.AddNotExistingWidget(new SystemState(new EntityId(0x0BB9, Localization.Properties), false)));

            ShowErrorCommand = new RelayDialogCommand(ShowErrorWindow);
        }

        protected override void OnViewExecutorChange(ElectronicsModel model)
        {
            // The list is swapped only when its length or an element differs under
            // ElectronicItemStateErrorTypeComparer. Updates the comparer treats as equal keep the
            // current instance and avoid rebinding.
            if (List == null || !List.SequenceEqual(model.List, new ElectronicItemStateErrorTypeComparer()))
            {
                List = model.List;
            }

            Expanded = model.Expanded;

            // A selected item whose type text contains either camera marker gets the camera
            // outline icon. A selected non-camera item leaves the icon as it was, and no selection
            // applies the model's icon.
            if(model.SelectedItem != null)
            {
                if (model.SelectedItem.Properties.Type.Type.Contains("GenICamCamera") || model.SelectedItem.Properties.Type.Type.Contains("BasicCamera"))
                {
                    CollapsePackIconKind = "CameraOutline";
                }
            }
            else
            {
                CollapsePackIconKind = model.IconKind;
            }

          

            // Syncs the selection from the model without notifying the executor. A null selection
            // in the model leaves the current one in place.
            TryUpdateSelectedItem(model.SelectedItem);
            HeaderIconsVisibility = model.HeaderIconsVisibility;
            HeaderOrientation = model.HeaderOrientation;
            HeaderShadow = model.HeaderShadow;
            HeaderBorderThickness = model.HeaderBorderThickness;
            HeaderPaddingThickness = model.HeaderPaddingThickness;
        }

        private void OnOpenRenameDialog(object parameter)
        {
            ViewExecutor.RenameSelectedElectronic(this.Selected);
        }

        private void ShowErrorWindow(object parameter)
        {
            // The command parameter must be an ElectronicItemState; the direct cast throws on any
            // other type.
            ViewExecutor.ShowErrorWindow((ElectronicItemState)parameter);
        }

        /// <summary>
        /// Handles selection changes from the view. The executor is told only when
        /// TryUpdateSelectedItem accepted the new value.
        /// </summary>
        internal override void SelectedItemChanged(ElectronicItemState value)
        {
            bool isChanged = TryUpdateSelectedItem(value);

            if (!isChanged)
            {
                return;
            }

            ViewExecutor.SelectedElectronicChanged(value);
        }

        private bool TryUpdateSelectedItem(ElectronicItemState value)
        {
            // && binds tighter than ||, so this rejects null, or a value that equals the current
            // one and has the same Id.Name. Example: an item that is Equal to the current one but
            // has a different name still counts as a change and is raised again.
            if (Equals(Selected, value) && Selected?.Id.Name == value?.Id.Name || value == null)
                return false;

            SelectedItemValue = value;
            RaisePropertyChanged(nameof(Selected));
            return true;
        }
    }
}
