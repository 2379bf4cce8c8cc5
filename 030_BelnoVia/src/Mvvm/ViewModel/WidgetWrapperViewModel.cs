/*
 * View model for one widget frame on a dashboard. It mirrors position, size, stacking order, id,
 * header, hosted control and action menu from the wrapper model. It sends moves, resizes,
 * bring-to-front, close and dashboard resize to the view executor. Incoming model values and
 * outgoing user events are separate paths: the methods that report to the executor do not change
 * the bound properties themselves. Menu entries are run by ContentViewModel, and the header is
 * derived from the wrapper id with a renaming rule for one product type.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Resources.Localization;
using Localization = BelnoVia.Resources.Localization.Localization;
using Prism.Commands;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{

    public class WidgetWrapperViewModel : AbstractViewModel<IWidgetWrapperViewExecutor, WidgetWrapperModel, Redux.State.ReduxState>
    {
        private int _top;
        private int _left;
        private double _width;
        private double _height;
        private WidgetWrapperId _id;
        private UserControl _ui;
        private ImmutableList<ActionButtonContextMenuItem> _wrapperActionList;
        private string _widgetHeader;
        /// <summary>
        /// Starts at 0 until the first model update sets the stacking order.
        /// </summary>
        private int _zIndex = 0;

        public ICommand ActionButtonContextMenuCommand { get; set; }
        public ICommand CloseButtonCommand { get; set; }

        public WidgetWrapperViewModel() : base() 
        {
            // The menu item arrives as the command parameter, and only its Id is handed on.
            ActionButtonContextMenuCommand = new DelegateCommand<ActionButtonContextMenuItem>(ContextMenuActionExecute);
            CloseButtonCommand = new DelegateCommand(() => ViewExecutor.CloseWidget(Id));
        }

        public void ResizeDashboard(long dashboardId, Size newSize)
        {
            ViewExecutor.ResizeDashboard(dashboardId, newSize);
        }

        private void ContextMenuActionExecute(ActionButtonContextMenuItem actionItem)
        {
            // ContentViewModel is not set in this class, so it must be assigned from outside
            // before any menu item runs; a null here throws.
            ContentViewModel.ExecuteMenuItem(actionItem.Id);
        }

        public int WidgetZIndex
        {
            get => _zIndex;
            set => SetProperty(ref _zIndex, value);
        }

        protected override void OnViewExecutorChange(WidgetWrapperModel wrapperModel)
        {
            // A null model leaves every current value in place.
            if (wrapperModel == null)
            {
                return;
            }

            if(Top != wrapperModel.Top)
            {
                Top = wrapperModel.Top;
            }

            if (Left != wrapperModel.Left)
            {
                Left = wrapperModel.Left;
            }

            if (WidgetZIndex != wrapperModel.WidgetZIndex)
            {
                WidgetZIndex = wrapperModel.WidgetZIndex;
            }

            if (Width != wrapperModel.Width)
            {
                Width = wrapperModel.Width;
            }

            if (Height != wrapperModel.Height)
            {
                Height = wrapperModel.Height;
            }

            if(Id != wrapperModel.WidgetWrapperId)
            {
                Id = wrapperModel.WidgetWrapperId;
            }

            // The header is recomputed from the wrapper id on each update rather than read from
            // the model.
            var widgtHeader = GetWidgetHeader(wrapperModel.WidgetWrapperId);

            if(WidgetHeader != widgtHeader)
            {
                WidgetHeader = widgtHeader;
            }

            if(Ui != wrapperModel.Ui)
            {
                Ui = wrapperModel.Ui;
            }

            // Content and its Model are dereferenced without checks, so every wrapper model must
            // carry content. Lists compare by reference.
            if(WrapperActionList != wrapperModel.Content.Model.ActionList)
            {
                WrapperActionList = wrapperModel.Content.Model.ActionList;
            }
        }

        public int Top
        {
            get => _top;
            set => SetProperty(ref _top, value);
        }

        public int Left
        {
            get => _left;
            set => SetProperty(ref _left, value);
        }

        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public WidgetWrapperId Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string WidgetHeader
        {
            get => _widgetHeader;
            set => SetProperty(ref _widgetHeader, value);
        }

        public UserControl Ui 
        { 
            get => _ui; 
            set => SetProperty(ref _ui, value); 
        }

        public ImmutableList<ActionButtonContextMenuItem> WrapperActionList 
        {
            get=> _wrapperActionList;
            set => SetProperty(ref _wrapperActionList, value);
        }

        public IWidgetViewModel ContentViewModel { get; set; }

        /// <summary>
        /// Reports doubles while Top and Left hold ints. Top and Left change only when a later
        /// model update sets them.
        /// </summary>
        public void PositionChanged(double left, double top, WidgetWrapperId id)
        {
            ViewExecutor.PositionChanged(left, top, id);
        }

        public void SizeChanged(double width, double height, WidgetWrapperId id)
        {
            ViewExecutor.SizeChanged(width, height, id);
        }

        internal void PropagateWidgetToTop(WidgetWrapperId widgetId)
        {
            ViewExecutor.PropagateWidgetToTop(widgetId);
        }

        /// <summary>
        /// Only for type TP-17-25 is a leading localized mirror prefix replaced by the matching
        /// prism text. Example: with a prefix "Mirror" and a name "Mirror 2", the result is the
        /// prism text followed by " 2".
        /// </summary>
        private static string GetWidgetHeader(WidgetWrapperId widgetWrapperId)
        {
            // Any null along the id chain yields a null name, which is returned as is.
            var widgetName = widgetWrapperId?.WidgetId?.Id?.Name;

            // The type is compared as text via ToString. Any other type, or a null or empty name,
            // keeps the name unchanged.
            if (widgetWrapperId?.WidgetId?.ProductProperties?.Type?.ToString() != "TP-17-25" ||
                string.IsNullOrEmpty(widgetName))
            {
                return widgetName;
            }

            var mirrorPrefix = Localization.TemperatureSensorMirrorName;
            // The temperature-sensor prefix is checked first, so a name matching both prefixes is
            // renamed by that rule only.
            if (widgetName.StartsWith(mirrorPrefix))
            {
                return Localization.TemperatureSensorPrismName + widgetName.Substring(mirrorPrefix.Length);
            }

            var mirrorEepromPrefix = Localization.MirrorEepromReadWriteName;
            if (widgetName.StartsWith(mirrorEepromPrefix))
            {
                return Localization.PrismEepromReadWriteName + widgetName.Substring(mirrorEepromPrefix.Length);
            }

            return widgetName;
        }
    }
}
