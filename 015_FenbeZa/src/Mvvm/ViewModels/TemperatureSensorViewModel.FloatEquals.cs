/*
 * Shows a lens temperature from a model that the executor keeps updating. Updating starts after
 * registration, stops when the widget closes and restarts when it reopens.
 */
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix;
using LorsaLix.Module;

namespace FenbeZa.Mvvm.ViewModels;

public class TemperatureSensorViewModel : AbstractWidgetViewModel<
	ITemperatureSensorViewExecutor,
	TemperatureSensorModel,
	TemperatureSensorViewModel>
{
	private float _lensTemperature;

	public float LensTemperature
	{
		get => _lensTemperature;
		set => SetProperty(ref _lensTemperature, value);
	}

	public override void OnViewExecutorChange(TemperatureSensorModel model)
	{
		if (model == null)
		{
			return;
		}

		// Compared with a tolerance helper, so near-equal readings do not reassign the property.
		if (!LorsaLixConstants.FloatEquals(LensTemperature, model.LensTemperature))
		{
			LensTemperature = model.LensTemperature;
		}
	}

	public override void PostRegistration()
	{
		ViewExecutorModule.StartUpdatingModel();
	}

	public override void PostCloseWidget()
	{
		ViewExecutorModule.StopUpdatingModel();
	}
	public override void PostReopenWidget()
	{
		ViewExecutorModule.RestartUpdatingModel();
	}
}
