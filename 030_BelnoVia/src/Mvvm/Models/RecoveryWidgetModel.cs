/*
 * Holds the recovery widget's data: the DFU devices found, the one selected, whether recovery may
 * start, and the electronic type. It also passes the action menu items to AbstractWidgetModel.
 */
using System.Collections.ObjectModel;
using GeneralModuleUi.Mvvm.Module.Model;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.Models
{
	public class RecoveryWidgetModel : AbstractWidgetModel
	{
		public RecoveryWidgetModel(ActionButtonContextMenuItem[] actionList, ObservableCollection<DfuDevice> dfuDevices, DfuDevice selectedDfuDevice, bool recoverEnabled, string electronicType) : base(actionList)
		{
			// The ObservableCollection is stored by reference, so the collection passed in and
			// this model share later changes.
			DfuDevices = dfuDevices;
			SelectedDfuDevice = selectedDfuDevice;
			RecoverEnabled = recoverEnabled;
			ElectronicType = electronicType;
		}

		public ObservableCollection<DfuDevice> DfuDevices { get; set; }
		public DfuDevice SelectedDfuDevice { get; set; }
		public bool RecoverEnabled { get; set; }
		public string ElectronicType { get; set; }
	}
}
