/*
 * Keeps the toolbox's product list in the Redux store in step with the product types reported by
 * the device controller of an electronic item. The refresh paths ask the controller for its
 * current product types and compare them with what the product manager holds. They remove outdated
 * products and their widgets, add new ones, then dispatch a RefreshProductsAction and refresh the
 * systems view. Rename, selection, collapse and safe-remove operations all read the current store
 * state and act through the base executor's Dispatch. Safe-remove availability is resolved per
 * electronic type and dispatched per product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GeneralModuleUi.Device;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using BelnoVia.Services;
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;
using Unity.Resolution;

namespace BelnoVia.Mvvm.ViewExecutors
{
	public class ProductViewExecutor
		: AbstractAddRemoveWidgetViewExecutor<IProductSelector, ProductModel, ReduxState>,
		  IProductViewExecutor

	{
		private IProductManager _productManager;
		private IProductWidgetCleanupService _productWidgetCleanupService;
		private IDeviceControllerLookupService _deviceControllerLookupService;

		/// <summary>
		/// Write-only setter filled by Unity; the backing field stays null unless the container
		/// builds up this instance.
		/// </summary>
		[Dependency]
		public IProductManager ProductManager
		{
			set => _productManager = value;
		}

		[Dependency]
		public IProductWidgetCleanupService ProductWidgetCleanupService
		{
			set => _productWidgetCleanupService = value;
		}

		[Dependency]
		public IDeviceControllerLookupService DeviceControllerLookupService
		{
			set => _deviceControllerLookupService = value;
		}

		public void RenameSelectedProduct(ProductItemState selectedProduct)
		{
			RenameSelectedItem(selectedProduct,
				selectedProduct.Id.Name,
				Localization.Products,
				newText => new RenameItemAction<ProductItemState>(selectedProduct, newText)
			);
			// Single throws if no item, or more than one item, in the stored list equals the
			// passed one. Comparing names afterwards shows whether the rename dispatch actually
			// changed the stored item; only then is the holder updated.
			var stateProduct = Store.GetState().ToolboxState.Products.List.Single(product => product.Equals(selectedProduct));
			if (stateProduct.Id.Name != selectedProduct.Id.Name)
			{
				_productManager.ReplaceProductInHolder(Store.GetState().ToolboxState.Electronics.Selected, selectedProduct,
					stateProduct);
			}
		}

		protected override object GetRelatedTreeParts(ReduxState state)
		{
			return (state.ToolboxState.ToolboxProperties.Expanded, state.ToolboxState.Products.List,
				state.ToolboxState.Products.Expanded, state.ToolboxState.Products.Selected);
		}

		public void RefreshProduct()
		{
			ElectronicItemState selectedElectronic = Store.GetState().ToolboxState.Electronics.Selected;
			if (selectedElectronic == null)
			{
				// With no electronic selected, the product list is cleared, and
				// SetSafeRemoveAvailable below returns at once.
				Dispatch(new RefreshProductsAction([]));
			}
			else
			{
				// A null result from the manager is treated as an empty list.
				Dispatch(new RefreshProductsAction(_productManager.GetProducts(selectedElectronic) ?? []));
			}

			SystemsViewExecutor.Refresh();
			SetSafeRemoveAvailable(selectedElectronic);
		}

		public void ProductChanged(ProductItemState selectedProduct)
		{
			Dispatch(new ProductChangedAction(selectedProduct));
			SystemsViewExecutor.Refresh();
		}
		
		public void ToggleProductCollapse()
		{
			Dispatch(new ToggleProductCollapseAction());
		}

		public void RefreshProductsOfSelectedElectronic(bool isPeriodic = false)
		{
			ElectronicItemState selectedElectronic = Store.GetState().ToolboxState.Electronics.Selected;
			if (selectedElectronic == null)
			{
				Dispatch(new RefreshProductsAction([]));
				SystemsViewExecutor.Refresh();
				return;
			}

			// Only a changed diff triggers a new dispatch; otherwise the store list is left as is.
			if (RefreshProductsForElectronic(selectedElectronic, isPeriodic))
			{
				Dispatch(new RefreshProductsAction(_productManager.GetProducts(selectedElectronic) ?? []));
				SystemsViewExecutor.Refresh();
			}

			SetSafeRemoveAvailable(selectedElectronic);
		}

		public void PeriodicProductRefresh(ElectronicItemState electronic)
		{
			// For an electronic that is not selected, only the holder is updated, because the
			// store list shows the selected electronic's products.
			if (electronic.Equals(Store.GetState().ToolboxState.Electronics.Selected))
			{
				RefreshProductsOfSelectedElectronic(isPeriodic: true);
			}
			else
			{
				RefreshProductsForElectronic(electronic, isPeriodic: true);
			}
		}

		public void SetSafeRemoveAvailable(ElectronicItemState selected)
		{
			if (selected == null)
			{
				return;
			}

			IProductSafeRemove safeRemove = null;
			// A resolution failure means this electronic type has no safe-remove support;
			// safeRemove stays null and no product is updated.
			try
			{
				safeRemove = ContextResolver.Resolve<IProductSafeRemove>(selected.Properties.Type);
			}
			catch (ResolutionFailedException)
			{}

			if (safeRemove != null)
			{
				foreach (var product in Store.GetState().ToolboxState.Products.List)
				{
					try
					{
						// Availability is computed synchronously. Only the dispatch runs on the
						// thread pool, so only exceptions from IsAvailable reach the catch, which
						// marks that product unavailable.
						bool isSafelyRemoveAvailable = safeRemove.IsAvailable(selected.Id, product.Properties);
						Task.Run(() =>
						{
							Dispatch(new SafelyRemoveAvailableChanged(isSafelyRemoveAvailable, product));
						});
					}
					catch (Exception)
					{
						Dispatch(new SafelyRemoveAvailableChanged(false, product));
					}
				}
			}
		}

		public void SafelyRemove()
		{
			ContextResolver.Resolve<IProductSafeRemove>(Store.GetState().ToolboxState.Electronics.Selected.Properties.Type)
				?.SafelyRemoveProduct(Store.GetState().ToolboxState.Electronics.Selected.Id, Store.GetState().ToolboxState.Products.Selected.Properties);
			// Passing false skips AssignProducts, so the controller's current list is compared
			// without reassigning products after the removal.
			if (RefreshProductsForElectronic(Store.GetState().ToolboxState.Electronics.Selected, false, false))
			{
				Dispatch(new RefreshProductsAction(_productManager.GetProducts(Store.GetState().ToolboxState.Electronics.Selected) ?? []));
				SystemsViewExecutor.Refresh();
			}
		}

		/// <summary>
		/// Computes both sides of the difference by Properties. For example, holder {A,B} and
		/// controller {B,C} give outdated [A] and added [C] and return true. Outdated products and
		/// their widgets are removed before new ones are added.
		/// </summary>
		private bool RefreshProductsForElectronic(ElectronicItemState electronic, bool isPeriodic,
			bool reassignProductInController = true)
		{
			var controller = _deviceControllerLookupService.GetController(electronic);
			if (reassignProductInController)
				controller.AssignProducts(isPeriodic);

			var newProducts = controller.ProductTypesList.ToList();
			var oldProductDtos = _productManager.GetProducts(electronic) ?? [];
			var productTypesOutdated = oldProductDtos
				.Where(product => !newProducts.Contains(product.Properties))
				.Select(product => product.Properties).ToList();

			var productTypesToBeAdded = newProducts
				.Where(product => !oldProductDtos.Any(foo => Equals(foo.Properties, product)))
				.ToList();

			_productManager.RemoveProductFromHolder(electronic, productTypesOutdated);
			_productWidgetCleanupService.RemoveRelatedWidgets(productTypesOutdated);
			_productManager.AddProductsToExistingElectronic(electronic, productTypesToBeAdded);

			return productTypesToBeAdded.Count != 0 || productTypesOutdated.Count != 0;
		}

		/// <summary>
		/// Explicit interface members forward to the base class so
		/// IViewExecutor&lt;ProductModel&gt; callers share its event, model and registration.
		/// </summary>
		event Action<ProductModel> IViewExecutor<ProductModel>.OnModelChange
		{
			add => base.OnModelChange += value;
			remove => base.OnModelChange -= value;
		}

		ProductModel IViewExecutor<ProductModel>.Model => base.Model;
		void IViewExecutor<ProductModel>.Unregister() => base.Unregister();
	}
}
