/*
 * Presents up to three optional lens controllers (Talvedex, El4 and ICC-4c) as one lens driver.
 * Commands go to every controller that is set, each through a null-conditional call, so a missing
 * controller is skipped instead of failing. Reads pick a single source instead. Every ICC-4c call
 * looks up its channel again through GetChannel. InitializeDriver puts El4 into focal-power mode
 * and sets the ICC-4c input to static input, which is the input the static-input setters write.
 */
using ElE4ModuleSdk.Device;
using ZalvaNex.Device;
using ICC4cPwmSdk.Device;
using System;
using System.Linq;

namespace GeneralAutofocusSetup.Device
{
  public class GeneralSetupLensDriver : IGeneralSetupLensDriver
  {
    private ITalvedexDriverDeviceController GardasoftController { get; set; }
    private IElE4DeviceController El4Controller { get; set; }
    private IIcc4CPwmDeviceController Icc4CPwmController { get; set; }

    public GeneralSetupLensDriver(ITalvedexDriverDeviceController gardasoftController, IElE4DeviceController el4Controller, IIcc4CPwmDeviceController icc4CPwmController)
    {
      GardasoftController = gardasoftController;
      El4Controller = el4Controller;
      Icc4CPwmController = icc4CPwmController;
    }
    public void InitializeDriver()
    {
      El4Controller?.SetMode(ElE4ModuleSdk.Dtos.EElE4Mode.FocalPower);
      // The null-conditional call also skips evaluating its arguments, so GetChannel is reached
      // only when Icc4CPwmController is set.
      // The SDK has no analog input system; the setters below write the static input.
      Icc4CPwmController?.SetInputSignalStageSystem(GetChannel(), ICC4cPwmSdk.Device.EInputSignalStageSystem.StaticInput);
    }

    /// <summary>
    /// Uses the first channel of the first listed product type, or Channel0 when no product type is
    /// listed. It dereferences Icc4CPwmController, so every caller reaches it only behind a null
    /// check or a null-conditional call.
    /// </summary>
    private ICC4cPwmSdk.Dtos.EChannel GetChannel()
    {
      var productProperty = Icc4CPwmController.ProductTypesList.FirstOrDefault();
      return productProperty != null ? Icc4CPwmController.GetChannels(productProperty).First() : ICC4cPwmSdk.Dtos.EChannel.Channel0;
    }

    /// <summary>
    /// Sends the same value to every attached controller. The Talvedex write uses the no-response
    /// call, where SetDiopterWithResponse uses the responding one.
    /// </summary>
    public void SetDiopter(float value)
    {
      GardasoftController?.WriteFocalPowerNoResponseContinuousMode(value);
      El4Controller?.SetDiopter(value);
      Icc4CPwmController?.SetInputSignalStaticInputFocalPower(GetChannel(), value);
    }

    public void SetCurrent(float current)
    {
      // Only the ICC-4c takes a current, so with no ICC-4c this does nothing; callers can detect
      // that case with IsCurrentAvailable.
      Icc4CPwmController?.SetInputSignalStaticInputCurrent(GetChannel(), current);
    }

    public void SetDiopterWithResponse(float value)
    {
      GardasoftController?.WriteFocalPowerContinuousMode(value);
      El4Controller?.SetDiopter(value);
      Icc4CPwmController?.SetInputSignalStaticInputFocalPower(GetChannel(), value);
    }

    public (float, float) ReadMinimumMaximumFocalPower()
    {
      // Takes the limits from one controller, in the priority Talvedex, then El4, then ICC-4c. For
      // example, with both Talvedex and El4 attached, El4's limits are never read.
      if (GardasoftController != null)
        return (GardasoftController.ReadMinimumFocalPower(), GardasoftController.ReadMaximumFocalPower());
      else if (El4Controller != null)
      {
        var limits = El4Controller.GetMinimumMaximumFocalPower();
        return ((float)limits.FocalPowerMin, (float)limits.FocalPowerMax);
      }
      else if (Icc4CPwmController != null)
        return (Icc4CPwmController.GetMinLimitForScrollingFlag(GetChannel()), Icc4CPwmController.GetMaxLimitForScrollingFlag(GetChannel()));
      else
        throw new NullReferenceException("One of the controllers has to be initialized");
    }

    public (float, float) ReadMinimumMaximumCurrent()
    {
      if (Icc4CPwmController != null)
      {
        var limits = Icc4CPwmController.GetMinimumAndMaximumCurrent(GetChannel());
        return (limits.Minimum, limits.Maximum);
      }
      else
        return (0f, 1f);
    }

    public bool IsCurrentAvailable()
    {
      return Icc4CPwmController != null;
    }

    public IIcc4CPwmDeviceController GetController()
    {
      return Icc4CPwmController;
    }

    public bool IsIcc4cController()
    {
      return Icc4CPwmController != null;
    }

  }
}
