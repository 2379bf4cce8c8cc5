/*
 * Holds the dashboards and the selected index that the view binds to, and passes user actions
 * (add, remove, rename, duplicate, scroll, selection) on to the view executor. When the executor
 * pushes a new model, OnViewExecutorChange hands it to ReplaceDashboardList. If the dashboard ids
 * match position by position, ReplaceDashboardList patches the existing items in place; otherwise
 * it rebuilds the list. The _isInternalUpdate flag marks these pushed updates, so selection
 * changes they cause are not sent back to the executor.
 */
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{

    public class WorkspaceContainerViewModel : AbstractViewModel<IWorkspaceContainerViewExecutor, WorkspaceContainerModel, Redux.State.ReduxState>
    {

        private int _selectedDashboardIndexDashboardIndex;
        private ObservableCollection<DashboardModel> _dashboardList = new();
        /// <summary>
        /// True only while ReplaceDashboardList runs; SelectedDashboardIndexChanged reads it to
        /// tell pushed selection changes from user ones.
        /// </summary>
        private bool _isInternalUpdate;

        public ICommand AddDashboardCommand { get; set; }
        public ICommand RemoveDashboardCommand { get; set; }

        public ICommand RenameDashboard { get; set; }

        public ICommand DuplicateDashboard { get; set; }

        public WorkspaceContainerViewModel() : base()
        {
            AddDashboardCommand = new DelegateCommand(() => AddDashboard());
            RemoveDashboardCommand = new DelegateCommand(() => RemoveDashboard());
            // SelectedDashboard is null when the index is out of range, so the executor can
            // receive null here and in DuplicateDashboard.
            RenameDashboard = new DelegateCommand(() => ViewExecutor.RenameDashboard(SelectedDashboard));
            DuplicateDashboard = new DelegateCommand(() => ViewExecutor.DuplicateDashboard(SelectedDashboard));
        }

        public void SaveScrollPosition(double scrollHorizontal, double scrollVertical)
        {
            ViewExecutor.SaveScrollPosition(scrollHorizontal, scrollVertical);
        }

        public int SelectedDashboardIndex
        {
            get => _selectedDashboardIndexDashboardIndex;
            set => SelectedDashboardIndexChanged(value);
        }

        private void SelectedDashboardIndexChanged(int value)
        {
            // SetProperty returns true only when the value differs, so setting 2 when the index is
            // already 2 neither raises a change nor calls the executor.
            if (SetProperty(ref _selectedDashboardIndexDashboardIndex, value, nameof(SelectedDashboardIndex)) && !_isInternalUpdate)
            {
                ViewExecutor.SelectedDashboardChanged(value);
            }
        }

        private void AddDashboard()
        {
            ViewExecutor.AddDashboard();
        }

        private void RemoveDashboard()
        {
            // Sends the index rather than the model, and it is -1 when the list is empty.
            ViewExecutor.RemoveDashboard(SelectedDashboardIndex);
        }

        public ObservableCollection<DashboardModel> DashboardList
        {
            get => _dashboardList;
            set => SetProperty(ref _dashboardList, value);
        }

        public DashboardModel SelectedDashboard
        {
            get
            {
                // Guards against -1 and against an index left over from a longer list.
                if (SelectedDashboardIndex < 0 || SelectedDashboardIndex >= DashboardList.Count)
                {
                    return null;
                }

                return DashboardList[SelectedDashboardIndex];
            }
        }

        private void ReplaceDashboardList(IList<DashboardModel> newList, int selectedIndex)
        {
            // Set before any change to the collection; the finally block clears it even if
            // reconciliation throws.
            _isInternalUpdate = true;
            try
            {
                // When the ids line up, the existing DashboardModel instances are kept and only
                // their fields and widget lists are changed, so view elements bound to them are
                // not recreated.
                if (HasSameDashboardStructure(newList))
                {
                    for (var index = 0; index < newList.Count; index++)
                    {
                        if (DashboardMetadataNeedsRefresh(DashboardList[index], newList[index]))
                        {
                            UpdateDashboardMetadata(DashboardList[index], newList[index]);
                        }

                        if (!HasSameWidgetStructure(DashboardList[index], newList[index]))
                        {
                            // A widget list whose ids differ at any position is replaced as a
                            // whole instead of being merged.
                            SyncWidgetsList(DashboardList[index].WidgetsList, newList[index].WidgetsList);
                        }
                    }
                }
                else
                {
                    // The structure changed, so the bound collection is cleared and filled with
                    // the incoming instances.
                    DashboardList.Clear();
                    foreach (var dashboard in newList)
                    {
                        DashboardList.Add(dashboard);
                    }
                }

                // Clamps the pushed index: with 3 dashboards, an index of 5 becomes 0, and an
                // empty list gives -1. The setter still raises PropertyChanged, but the flag keeps
                // the executor from being called.
                if (selectedIndex >= 0 && selectedIndex < DashboardList.Count)
                {
                    SelectedDashboardIndex = selectedIndex;
                }
                else if (DashboardList.Count > 0)
                {
                    SelectedDashboardIndex = 0;
                }
                else
                {
                    SelectedDashboardIndex = -1;
                }
            }
            finally
            {
                _isInternalUpdate = false;
            }
        }

        private bool HasSameDashboardStructure(IList<DashboardModel> newList)
        {
            if (DashboardList.Count != newList.Count)
            {
                return false;
            }

            for (var index = 0; index < newList.Count; index++)
            {
                // Comparison is by position, so the same ids in a different order count as a
                // different structure and cause a rebuild.
                if (DashboardList[index].Id != newList[index].Id)
                {
                    return false;
                }
            }

            return true;
        }

        private static bool DashboardMetadataNeedsRefresh(DashboardModel currentDashboard, DashboardModel newDashboard)
        {
            if (!string.Equals(currentDashboard.Header, newDashboard.Header, StringComparison.Ordinal) ||
                !AreEqual(currentDashboard.Width, newDashboard.Width) ||
                !AreEqual(currentDashboard.Height, newDashboard.Height))
            {
                return true;
            }

            return false;
        }

        private static bool AreEqual(double currentValue, double newValue)
        {
            // NaN never equals itself, so two NaN sizes are treated as equal here to avoid a
            // needless refresh.
            if (double.IsNaN(currentValue) && double.IsNaN(newValue))
            {
                return true;
            }

            // double.Epsilon is the smallest positive double, so in practice this accepts only
            // exactly equal finite values.
            return Math.Abs(currentValue - newValue) <= double.Epsilon;
        }

        private static void UpdateDashboardMetadata(DashboardModel currentDashboard, DashboardModel newDashboard)
        {
            currentDashboard.Header = newDashboard.Header;
            currentDashboard.Width = newDashboard.Width;
            currentDashboard.Height = newDashboard.Height;
        }

        private static bool HasSameWidgetStructure(DashboardModel currentDashboard, DashboardModel newDashboard)
        {
            if (currentDashboard.WidgetsList.Count != newDashboard.WidgetsList.Count)
            {
                return false;
            }

            for (var index = 0; index < newDashboard.WidgetsList.Count; index++)
            {
                // The static object.Equals also handles null ids and compares boxed values by
                // value.
                if (!Equals(currentDashboard.WidgetsList[index].Id, newDashboard.WidgetsList[index].Id))
                {
                    return false;
                }
            }

            return true;
        }

        private static void SyncWidgetsList(ObservableCollection<WidgetWrapperViewModel> currentWidgets, ObservableCollection<WidgetWrapperViewModel> newWidgets)
        {
            // Clear raises a reset notification, and each Add then raises its own notification.
            currentWidgets.Clear();
            foreach (var widget in newWidgets)
            {
                currentWidgets.Add(widget);
            }
        }

        protected override void OnViewExecutorChange(WorkspaceContainerModel model)
        {
            // Copies the model's dashboards into a List, which gives ReplaceDashboardList the
            // indexable IList it expects.
            var newList = model.DashboardList.ToList();
            var selectedIndex = model.SelectedDashboardIndex;

            ReplaceDashboardList(newList, selectedIndex);
        }
    }
}
