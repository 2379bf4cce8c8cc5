/*
 * Holds the update utility widget's data: update flags, the file path, warning visibility,
 * supported device names and the DFU device selection. It also forwards its action menu items to
 * AbstractWidgetModel.
 */
using System.Collections.Generic;
using System.Windows;
using GeneralModuleUi.Mvvm.Module.Model;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.Models
{
	public class UpdateUtilityWidgetModel : AbstractWidgetModel
	{
		public bool IsDfuDirectUpdating { get; set; }

		/// <summary>
		/// The model uses isUpdateNotInProgress, a negated flag, so a true value means no update is
		/// running.
		/// </summary>
		public UpdateUtilityWidgetModel(ActionButtonContextMenuItem[] actionList, bool isDfuDirectUpdating, string electronicType, string path, bool isUpdateNotInProgress, Visibility updateWarningMessageVisibility, List<string> supportedDevices, string selectedSupportedElectronic, DfuDevice selectedDfuDevice, List<DfuDevice> dfuDevices) : base(actionList)
		{
			IsDfuDirectUpdating = isDfuDirectUpdating;
			ElectronicType = electronicType;
			Path = path;
			IsUpdateNotInProgress = isUpdateNotInProgress;
			UpdateWarningMessageVisibility = updateWarningMessageVisibility;
			// A null list becomes an empty list. Right after construction, SupportedDevices and
			// DfuDevices are therefore never null, though the setters can later assign null.
			SupportedDevices = supportedDevices ?? [];
			SelectedSupportedElectronic = selectedSupportedElectronic;
			SelectedDfuDevice = selectedDfuDevice;
			DfuDevices = dfuDevices ?? [];
		}

		public string ElectronicType { get; set; }
		public string Path { get; set; }
		public bool IsUpdateNotInProgress { get; set; }
		public Visibility UpdateWarningMessageVisibility { get; set; }

		public List<string> SupportedDevices { get; set; }
		public string SelectedSupportedElectronic { get; set; }

		public DfuDevice SelectedDfuDevice { get; set; }
		public List<DfuDevice> DfuDevices { get; set; }
	}
}
