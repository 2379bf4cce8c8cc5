/*
 * Dialog view model that returns an EPortUnreachableActions choice through Result. CurrentOption
 * starts at Reconnect and holds the option chosen in the view. SelectCommand copies it into Result
 * and closes the window passed as the command parameter. CloseCommand always sets Result to
 * Reconnect before closing. Name, SerialNumber and Type are plain auto-properties that do not go
 * through SetProperty.
 */
using System.Windows;
using System.Windows.Input;
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using static BelnoVia.Resources.Localization.Localization;

namespace BelnoVia.Mvvm.ViewModel
{
	public class PortNotRespondingDialogViewModel : AbstractDialogViewModel<IPortNotRespondingViewExecutor, PortNotRespondingModel, ReduxState>,
		IReturnValueDialog<EPortUnreachableActions>
	{
		public override string Title => PortNotResponding;

		public EPortUnreachableActions Result
		{
			get => _result;
			set => _result = value;
		}

		public string Name {
			get; set;
		}
		public string SerialNumber {
			get; set;
		}
		public string Type {
			get; set;
		}

		public ICommand SelectCommand
		{
			get; set;
		}

		public EPortUnreachableActions CurrentOption
		{
			get => _currentOption;
			set => SetProperty(ref _currentOption, value);
		}

		/// <summary>
		/// Left empty, so model updates do not change anything shown in the dialog.
		/// </summary>
		protected override void OnViewExecutorChange(PortNotRespondingModel model)
		{
		}

		private void SelectAction(Window window)
		{
			_result = _currentOption;
			CloseDialog(window);
		}

		private void Reconnect(Window window)
		{
			_result = EPortUnreachableActions.Reconnect;
			CloseDialog(window);
		}

		public PortNotRespondingDialogViewModel()
		{
			_currentOption = EPortUnreachableActions.Reconnect;

			// The command parameter is expected to be the dialog window. Any other value becomes
			// null through the as cast before it reaches CloseDialog.
			SelectCommand = new RelayDialogCommand(parameter => SelectAction(parameter as Window)
			);

			// Closing the dialog this way counts as choosing Reconnect, whatever CurrentOption
			// holds at that moment.
			CloseCommand = new RelayDialogCommand(parameter => Reconnect(parameter as Window)
			);
		}

		private EPortUnreachableActions _currentOption;
		private EPortUnreachableActions _result;
	}
}
