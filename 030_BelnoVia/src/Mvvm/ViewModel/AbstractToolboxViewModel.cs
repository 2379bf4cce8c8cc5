/*
 * Abstract base for toolbox view models that exposes an immutable item list, an expanded flag and
 * several header appearance values as bindable properties, plus three command slots. It has no
 * logic of its own: every setter goes through the inherited SetProperty. Derived classes supply
 * the behaviour and assign the commands. The ReduxState type argument fixes the state type used by
 * AbstractViewModel.
 */
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Redux.State;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{
    public abstract class AbstractToolboxViewModel<TViewExecutor, TModel, TItem>
        : AbstractViewModel<TViewExecutor, TModel, ReduxState>
        where TViewExecutor : IViewExecutor<TModel>
    {
        /// <summary>
        /// These commands have public setters and are never assigned here, so they stay null until
        /// a derived class or caller sets them.
        /// </summary>
        public ICommand CollapseCommand { get; set; }
        public ICommand OpenRenameDialogCommand { get; set; }
        public ICommand ShowPropetiesCommand { get; set; }

        /// <summary>
        /// ImmutableList cannot be changed in place, so any change to the items means assigning a
        /// new list through this setter.
        /// </summary>
        public ImmutableList<TItem> List
        {
            get => _itemList;
            set => SetProperty(ref _itemList, value);
        }

        public bool Expanded
        {
            get => _expanded;
            set => SetProperty(ref _expanded, value);
        }
        public string CollapsePackIconKind
        {
            get => _collapsePackIconKind;
            set => SetProperty(ref _collapsePackIconKind, value);
        }

        public bool HeaderIconsVisibility
        {
            get => _headerIconsVisibility;
            set => SetProperty(ref _headerIconsVisibility, value);
        }

        public double HeaderOrientation
        {
            get => _headerOrientation;
            set => SetProperty(ref _headerOrientation, value);
        }

        public string HeaderShadow
        {
            get => _headerShadow;
            set => SetProperty(ref _headerShadow, value);
        }

        public Thickness HeaderBorderThickness
        {
            get => _headerBorderThickness;
            set => SetProperty(ref _headerBorderThickness, value);
        }

        public Thickness HeaderPaddingThickness
        {
            get => _headerPaddingThickness;
            set => SetProperty(ref _headerPaddingThickness, value);
        }

        /// <summary>
        /// Until set, the flags are false, the strings and the list are null, and both thickness
        /// values are zero on every side.
        /// </summary>
        private bool _expanded;
        private string _collapsePackIconKind;
        private bool _headerIconsVisibility;
        private double _headerOrientation;
        private string _headerShadow;
        private Thickness _headerBorderThickness;
        private Thickness _headerPaddingThickness;
        private ImmutableList<TItem> _itemList;
    }
}
