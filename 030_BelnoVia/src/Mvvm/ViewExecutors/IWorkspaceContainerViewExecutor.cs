/*
 * Declares dashboard tab actions: selecting or removing by index, adding, and renaming or
 * duplicating a DashboardModel. It also saves the horizontal and vertical scroll offsets.
 */
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IWorkspaceContainerViewExecutor : IViewExecutor<WorkspaceContainerModel>
    {
        void SelectedDashboardChanged(int selectedDashboardIndex);

        void AddDashboard();

        void RemoveDashboard(int index);

        void RenameDashboard(DashboardModel selectedDashboard);

        void DuplicateDashboard(DashboardModel selectedDashboard);

        void SaveScrollPosition(double scrollHorizontal, double scrollVertical);
    }
}
