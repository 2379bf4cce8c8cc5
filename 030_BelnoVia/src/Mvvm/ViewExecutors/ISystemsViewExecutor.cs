using BelnoVia.Mvvm.Models;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface ISystemsViewExecutor : IViewExecutor<SystemsModel>
    {
        void ToggleSystemsCollapse();

        /// <summary>
        /// Refreshes all systems that are already opened.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Closes all currently opened systems 
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Shared with the other executors so a system not yet on a dashboard can be added from
        /// here.
        /// </summary>
        void AddNotExistingWidget(SystemState selectedSystem);
    }
}
