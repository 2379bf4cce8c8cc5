/*
 * View model for the product toolbox: it shows the product list, selection and header layout from
 * ProductModel and forwards user actions to its view executor. A selection made by the user is
 * reported back with ProductChanged, while a selection arriving from the model is applied without
 * that call, so the two do not feed each other.
 */
using GeneralModuleUi.Mvvm;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Resources.Localization;
using EvmeVo.Dtos;
using LorsaLix.Dtos;
using Prism.Commands;
using System.Linq;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{
    public class ProductViewModel : AbstractToolboxWithSelectedViewModel<IProductViewExecutor, ProductModel, ProductItemState>
    {
        public ICommand RefreshProductCommand { get; set; }
        public ICommand SafeRemoveCommand { get; set; }

        public ProductViewModel()
        {
            RefreshProductCommand = new DelegateCommand(() => ViewExecutor.RefreshProductsOfSelectedElectronic(false));
            CollapseCommand = new DelegateCommand(() => ViewExecutor.ToggleProductCollapse());
            OpenRenameDialogCommand = new RelayDialogCommand(OnOpenRenameDialog);
            ShowPropetiesCommand = new DelegateCommand(() => ViewExecutor.AddNotExistingWidget(new SystemState(new EntityId((long)SystemStates.Properties, Localization.Properties), false)));
            SafeRemoveCommand = new DelegateCommand(() => ViewExecutor.SafelyRemove());
        }

        internal override void SelectedItemChanged(ProductItemState value)
        {
            if (!TryUpdateSelectedItem(value))
            {
                return;
            }

            ViewExecutor.ProductChanged(value);
        }

        private bool TryUpdateSelectedItem(ProductItemState value)
        {
            // No update for null or for the same item with the same name; an item that is equal
            // but renamed still counts as a change, so the new name is shown.
            if ((Equals(Selected, value) && Selected?.Id.Name == value?.Id.Name) || value == null) return false;
            SelectedItemValue = value;
            RaisePropertyChanged(nameof(Selected));

            return true;
        }

        protected override void OnViewExecutorChange(ProductModel model)
        {
            // The list is replaced only when its items differ in order or content, which avoids
            // needless list refreshes.
            if (List == null || !List.SequenceEqual(model.List))
            {
                List = model.List;
                RaisePropertyChanged(nameof(List));
            }

            Expanded = model.Expanded;
            CollapsePackIconKind = model.IconKind;
            // The result is ignored: a null selection from the model leaves the current one in
            // place.
            TryUpdateSelectedItem(model.Selected);
            HeaderIconsVisibility = model.HeaderIconsVisibility;
            HeaderOrientation = model.HeaderOrientation;
            HeaderShadow = model.HeaderShadow;
            HeaderBorderThickness = model.HeaderBorderThickness;
            HeaderPaddingThickness = model.HeaderPaddingThickness;
        }

        private void OnOpenRenameDialog(object parameter)
        {
            ViewExecutor.RenameSelectedProduct(SelectedItemValue);
        }
    }
}
