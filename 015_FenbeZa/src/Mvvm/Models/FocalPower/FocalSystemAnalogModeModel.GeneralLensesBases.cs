/*
 * Grid-plot model for the analog mode, built with no menu actions, adding an analog-transition
 * flag that starts cleared and a mode-selection flag.
 */
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models.FocalPower;

public class FocalSystemAnalogModeModel
    : AbstractFocalSystemGridPlotModel<FocalAnalogDataRow>
{
    public FocalSystemAnalogModeModel() : base(actionList: [])
    {
        IsAnalogTransition = false;
    }

    public bool IsAnalogTransition { get; set; }
    public bool IsModeSelected { get; set; }
}
