using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;

namespace BelnoVia.Redux.Selectors
{
    public interface IAddElectronicsDialogSelector : ISelector<AddElectronicsDialogModel, ReduxState> { }

    public interface IDialogAboutSelector : ISelector<DialogAboutModel, ReduxState> { }

    public interface IDialogDecisionYesNoSelector : ISelector<DialogDecisionYesNoModel, ReduxState> { }

    public interface IDialogDeviceErrorSelector : ISelector<DialogDeviceErrorModel, ReduxState> { }

    public interface IDialogInputSelector : ISelector<DialogInputModel, ReduxState> { }

    public interface IDialogReleaseNotesSelector : ISelector<DialogReleaseNotesModel, ReduxState> { }

    public interface IElectronicsSelector : ISelector<ElectronicsModel, ReduxState> { }

    public interface IMainWindowSelector : ISelector<MainWindowModel, ReduxState> { }

    public interface IPortNotRespondingSelector : ISelector<PortNotRespondingModel, ReduxState> { }

    public interface IProductSelector : ISelector<ProductModel, ReduxState> { }

    public interface ISplashScreenSelector : ISelector<SplashScreenModel, ReduxState> { }

    public interface ISystemsSelector : ISelector<SystemsModel, ReduxState> { }

    public interface IWorkspaceContainerSelector : ISelector<WorkspaceContainerModel, ReduxState> { }
}
