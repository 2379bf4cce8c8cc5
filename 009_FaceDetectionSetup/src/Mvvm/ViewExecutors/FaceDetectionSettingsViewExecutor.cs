/*
 * Fills FaceDetectionSettingsModel from the shared settings holder and writes edits back to it.
 * LoadConfig makes a default config when none exists yet, choosing it from the controller of the
 * ElectronicId widget, then copies the offsets, nominal distance and model index into the model
 * and propagates it. SetSettingValues writes new values into that config, saves it to a file named
 * by the device serial number, raises a shared reload event and calls LoadConfig so the model
 * shows the stored values.
 */
using FaceDetectionSetup.Mvvm.Models;
using GeneralModuleUi;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity;

namespace FaceDetectionSetup.Mvvm.ViewExecutors
{
    public class FaceDetectionSettingsViewExecutor : AbstractWidgetViewExecutor<FaceDetectionSettingsModel>, IFaceDetectionSettingsViewExecutor
    {
        [Dependency]
        public IFaceDetectionSettingsHolder ConfigHolder { private get; set; }
        
        [Dependency]
        public FaceDetectionSetup.Holders.IFaceDetectionSetupControllerHolder ControllerHolder { private get; set; }
        
        public void LoadConfig()
        {
            // The config lives in a static field of the holder, so it may already have been loaded
            // or defaulted elsewhere; defaults are only made when nothing has set it.
            if (ConfigHolder.GetFaceDetectionConfig() == null)
            {
                var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

                var isGenIcam = controller.IsGenICam(); 
                // Any controller whose MrEController does not implement IMrE3DeviceController gets
                // the other mirror defaults.
                var isMrE3 = controller.MrEController is MrEModuleSdk.Devices.Mre3.IMrE3DeviceController;
                
                ConfigHolder.SetDefaultFaceDetectionConfig(isGenIcam, isMrE3);
            }

            // Model must already exist, which PostConstructor ensures.
            Model.CalibrationOffsetX = ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetX;
            Model.CalibrationOffsetY = ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetY;
            Model.NominalFaceDistanceCalibration = ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance;
            Model.SelectedFaceDetectionModel = ConfigHolder.GetSelectedFaceDetectionModel();
            PropagateModelChange(Model);
        }

        public override void PostConstructor()
        {
            // Creates the model that LoadConfig and the base class's change propagation work on.
            Model = new FaceDetectionSettingsModel();
        }
        
        /// <summary>
        /// Assumes the holder already has a config, for example after LoadConfig; with none, the
        /// first write below throws.
        /// </summary>
        public void SetSettingValues(double nominalFaceHeight,  double nominalScale, double measurementA, double measurementB, double measurementC, ELensDiameter lensDiameter, double calibrationOffsetX, double calibrationOffsetY, int selectedFaceDetectionModel)
        {
            var controller= ControllerHolder.GetController(WidgetId.ElectronicId);
            // The constructor takes scale before height, which is the reverse of this method's own
            // parameter order.
            ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance = new NominalFaceDistanceCalibration(nominalScale, nominalFaceHeight, measurementA, measurementB, measurementC, lensDiameter);
            // The offsets are stored as float, so the doubles from the caller lose precision here.
            ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetX = (float)calibrationOffsetX;
            ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetY = (float)calibrationOffsetY;
            ConfigHolder.SaveFaceDetectionConfigIntoFile(controller.MrEController.GetProductSerialNumber());
            // Set after saving, and the model index is not part of the saved JSON, so it lasts
            // only in memory.
            ConfigHolder.SetSelectedFaceDetectionModel(selectedFaceDetectionModel);
            
            InvokeSharedEvent(GeneralModuleUiConstants.SharedEventCodes.ReloadSettings);

            // Reloads the model from the config just stored, so values cast to float appear as
            // they were stored.
            LoadConfig();
        }
    }
}
