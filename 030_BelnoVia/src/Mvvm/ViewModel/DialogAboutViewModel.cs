using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using Prism.Commands;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{

    public class DialogAboutViewModel : AbstractDialogViewModel<IDialogAboutViewExecutor, DialogAboutModel, ReduxState> { 

        /// <summary>
        /// Backing field for CopiedOpen. Its setter only assigns and raises no property-change
        /// notification, so a bound view keeps the value it read at binding time.
        /// </summary>
        private bool _copiedOpen;
        public override string Title => Localization.About;

        public DialogAboutViewModel() : base()
        {
            GoToWebsiteCommand = new DelegateCommand(() => ViewExecutor.GoToWebsite(Localization.Webpage));
            // Version is read when the command runs, so the executor is asked again instead of a
            // cached value being used.
            CopyVersionCommand = new DelegateCommand(() => ViewExecutor.CopyVersionToClipBoard(Version));
            GoToEmailClientCommand = new DelegateCommand(() => ViewExecutor.GoToEmailClient(Localization.ContactEmail));
        }

        public ICommand GoToWebsiteCommand { get; set; }
        public ICommand CopyVersionCommand {  get; set; }
        public ICommand GoToEmailClientCommand {  get; set; }

        public bool CopiedOpen
        {
            get => _copiedOpen;
            set => _copiedOpen = value;
        }

        public string ProductName => ViewExecutor.GetProductName();
        public string Version => ViewExecutor.GetVersion();
        public string ReleaseDate => ViewExecutor.GetReleaseDate();
        public string Trademark => ViewExecutor.GetTrademark();

        public string CompanyName => ViewExecutor.GetCompanyName();
        public string Copyright => ViewExecutor.GetCopyright();

        /// <summary>
        /// Takes nothing from model updates; every shown value comes from the executor.
        /// </summary>
        protected override void OnViewExecutorChange(DialogAboutModel model)
        {
        }
    }
}
