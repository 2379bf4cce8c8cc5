/*
 * View model for the main window: it mirrors window opacity, the toolbox properties, toolbox
 * resizing and the notification list from the MainWindowModel its view executor pushes, and
 * exposes commands for the side drawer. Each drawer command closes the drawer before asking the
 * executor to open a dialog or add a widget. The child view models are injected so the window's
 * view can bind to them.
 */
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using MaterialDesignThemes.Wpf;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using LorsaLix.Dtos;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Unity;

namespace BelnoVia.Mvvm.ViewModel
{
    public class MainWindowViewModel : AbstractViewModel<IMainWindowViewExecutor, MainWindowModel, ReduxState>
    {
        /// <summary>
        /// Filled by Unity property injection after construction, so they are still null inside the
        /// constructor.
        /// </summary>
        [Dependency] public ProductViewModel ProductsViewModel { get; set; }
        [Dependency] public ElectronicsViewModel ElectronicsViewModel { get; set; }
        [Dependency] public SystemsViewModel SystemsViewModel { get; set; }
        [Dependency] public WorkspaceContainerViewModel WorkspaceContainerViewModel { get; set; }
        [Dependency] public DialogAboutViewModel DialogAboutViewModel { get; set; }
        [Dependency] public DialogReleaseNotesViewModel DialogReleaseNotesViewModel { get; set; }
        [Dependency] public DialogInputViewExecutor DialogInputViewExecutor { get; set; }
        public ICommand CollapseLeftPanelCommand { get; set; }
        public ICommand OpenAboutDialogCommand { get; set; }
        public ICommand OpenUpdateFirmwareWidgetCommand { get; set; }
        public ICommand OpenRecoveryWidgetCommand { get; set; }
        public ICommand OpenReleaseNotesDialogCommand { get; set; }
        private ToolboxPropertiesModel _toolbox;
        private double _windowOpacity;
        private bool _toolboxResizeEnabled;
        private ObservableCollection<NotificationModel> _notifications = new ObservableCollection<NotificationModel>();

        public MainWindowViewModel() : base()
        {
            // The lambdas read ViewExecutor only when a command runs, so building them here does
            // not need the executor yet.
            CollapseLeftPanelCommand = new DelegateCommand(() => ViewExecutor.CollapseLeftPanel());
            OpenAboutDialogCommand = new RelayDialogCommand((parameter) => OnOpenAboutDialog());
            OpenUpdateFirmwareWidgetCommand = new RelayDialogCommand((parameter) => OnOpenUpdateWidget());
            OpenRecoveryWidgetCommand = new RelayDialogCommand((parameter) => OnOpenRecoveryWidget());
            OpenReleaseNotesDialogCommand = new RelayDialogCommand((parameter) => OnOpenReleaseNotesDialog());
        }

        private void OnOpenUpdateWidget(){
            // The routed command runs with no parameter and no target, so WPF routes it from the
            // element that has keyboard focus.
            DrawerHost.CloseDrawerCommand.Execute(null, null);
            // The widget's identity comes from the SystemStates value cast to long, paired with
            // the localized title.
            ViewExecutor.AddNotExistingWidget(new SystemState(new EntityId((long)SystemStates.UpdateFirmware, Localization.UpdateFirmware), false));
        }

        private void OnOpenRecoveryWidget(){
            DrawerHost.CloseDrawerCommand.Execute(null, null);
            ViewExecutor.AddNotExistingWidget(new SystemState(new EntityId((long)SystemStates.RecoveryDevice, Localization.RecoverDevice), false));
        }

        private void OnOpenAboutDialog()
        {
            DrawerHost.CloseDrawerCommand.Execute(null, null);
            ViewExecutor.OpenAboutDialog();
        }

        private void OnOpenReleaseNotesDialog()
        {
            DrawerHost.CloseDrawerCommand.Execute(null, null);
            ViewExecutor.OpenReleaseNotesDialog();
        }

        public ToolboxPropertiesModel Toolbox
        {
            get => _toolbox;
            set => SetProperty(ref _toolbox, value);
        }
        public double WindowOpacity { 
            get => _windowOpacity;
            set => SetProperty(ref _windowOpacity, value);
        }

        public bool ToolboxResizeEnabled
        {
            get => _toolboxResizeEnabled;
            set => SetProperty(ref _toolboxResizeEnabled, value);
        }

        public ObservableCollection<NotificationModel> Notifications
        {
            get => _notifications;
            set => SetProperty(ref _notifications, value);
        }

        protected override void OnViewExecutorChange(MainWindowModel model)
        {
            // A null model leaves every bound property unchanged.
            if (model == null)
            {
                return;
            }

            // Small floating differences are ignored: a current 1.0 and a model 0.9995 differ by
            // 0.0005, so no change is raised.
            if (Math.Abs(WindowOpacity - model.WindowOpacity) > .001)
            {
                WindowOpacity = model.WindowOpacity;
            }

            // Compared by reference, so any new toolbox object from the model replaces the bound
            // one even if its contents match.
            if (!ReferenceEquals(Toolbox, model.Toolbox))
            {
                Toolbox = model.Toolbox;
            }

            if (ToolboxResizeEnabled != model.ToolboxResizeEnabled)
            {
                ToolboxResizeEnabled = model.ToolboxResizeEnabled;
            }

            if (model.NotificationPropertiesState != null)
            {
                // These two Except calls use the notifications' own equality only to detect
                // whether anything differs at all.
                var notificationsToAdd = model.NotificationPropertiesState.Notifications.Except(Notifications).ToList();
                var notificationsToRemove = Notifications.Except(model.NotificationPropertiesState.Notifications).ToList();

                if( notificationsToAdd.Count != 0 || notificationsToRemove.Count != 0)
                {
                    // The actual update goes by NotificationId: current ids 1 and 2 against model
                    // ids 2 and 3 remove 1 and add 3, while the item with id 2 stays as it was
                    // even if the model's copy differs.
                    var removeList = Notifications.Where(notification => model.NotificationPropertiesState.Notifications.All(foo => foo.NotificationId != notification.NotificationId)).ToList();
                    var addList = model.NotificationPropertiesState.Notifications.Where(notification => Notifications.All(foo => foo.NotificationId != notification.NotificationId)).ToList();
                    // Items are removed and added in place instead of replacing the collection, so
                    // the Notifications property itself never changes here.
                    foreach (var notification in removeList)
                    {
                        Notifications.Remove(notification);
                    }
                    Notifications.AddRange(addList);
                }
            }
        }
    }
}
