/*
 * Holds the dashboard list and the index of the selected one. No range check ties the index to the
 * list.
 */
using System.Collections.Generic;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.Models
{
	public class WorkspaceContainerModel
	{
		public IList<DashboardModel> DashboardList { get; }
		public int SelectedDashboardIndex { get; }

		public WorkspaceContainerModel(IList<DashboardModel> dashboardList, int selectedDashboardIndex)
		{
			DashboardList = dashboardList;
			SelectedDashboardIndex = selectedDashboardIndex;
		}
	}
}
