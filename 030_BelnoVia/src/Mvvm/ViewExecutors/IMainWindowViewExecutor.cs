/*
 * Declares main-window actions: collapsing the left panel, opening the about and release-notes
 * dialogs, and adding a widget for a system.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Dto;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IMainWindowViewExecutor : IViewExecutor<MainWindowModel>
    {
        void CollapseLeftPanel();

        void OpenAboutDialog();

        void OpenReleaseNotesDialog();

        void AddNotExistingWidget(SystemState selectedSystem);
    }
}
