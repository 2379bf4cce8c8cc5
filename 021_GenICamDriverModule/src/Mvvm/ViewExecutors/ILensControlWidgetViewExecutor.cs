using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamDriverModule.Mvvm.Models;

using System.Threading.Tasks;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// GenICamDriverModule Lens Control Widget için View Metotlarını 
    /// taşıyan View Executor'a erişimi kolaylaştırmak için oluşturulmuş interface.
    /// </summary>
    public interface ILensControlWidgetViewExecutor : IWidgetViewExecutor<LensControlWidgetModel>
    {
        /// <summary>
        /// Set the values to device
        /// </summary>  
        Task SetToDevice();

        /// <summary>
        /// Get the values from device.
        /// </summary>
        void GetValuesFromDevice();

        /// <summary>
        /// Used to say that realtime is enabled or not.
        /// </summary>
        /// <param name="value">It can be true or false.</param>
        void SetRealTimeInput(bool value);

        /// <summary>
        /// It is used to update focal power value in state.
        /// </summary>
        /// <param name="focalPowerValue">New value.</param>
        void ChangeFocalPowerInState(float focalPowerValue);

        /// <summary>
        /// It is used to update focal power value in device.
        /// </summary>
        /// <param name="focalPowerValue">New value.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeFocalPowerInDeviceAsync(float focalPowerValue, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// It is used to update focus stepper value in state.
        /// </summary>
        /// <param name="focusStepperValue">New value.</param>
        void ChangeFocusStepperInState(float focusStepperValue);

        /// <summary>
        /// It is used to update focus stepper value in device.
        /// </summary>
        /// <param name="focusStepperValue">New value.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeFocusStepperInDeviceAsync(float focusStepperValue, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// It is used to update focus stepper lower limit value in state.
        /// </summary>
        /// <param name="focusStepperValue">New value.</param>
        void ChangeFocusStepperLowerLimitInState(float focusStepperValue);

        /// <summary>
        /// It is used to update focus stepper lower limit value in device.
        /// </summary>
        /// <param name="focusStepperValue">New value.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeFocusStepperLowerLimitInDeviceAsync(float focusStepperValue, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// It is used to update focus stepper upper limit value in state.
        /// </summary>
        /// <param name="focusStepperValue">New value.</param>
        void ChangeFocusStepperUpperLimitInState(float focusStepperValue);

        /// <summary>
        /// It is used to update focus stepper upper limit value in device.
        /// </summary>
        /// <param name="focusStepperValue">New value.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeFocusStepperUpperLimitInDeviceAsync(float focusStepperValue, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// It is used to change whether lenses control is enabled or not.
        /// </summary>
        /// <param name="value">New value.</param>
        void SetLensControlEnabledInState(bool value);

        /// <summary>
        /// It is used to set lens connection information in view.
        /// </summary>
        /// <param name="connection">Connection information.</param>
        void SetLensConnection(string connection);

        /// <summary>
        /// It is used to set lens status information in view.
        /// </summary>
        /// <param name="status">Status information.</param>
        void SetLensStatus(string status);

        /// <summary>
        /// This method is used to change whether auto focus is enabled or not.
        /// </summary>
        /// <param name="value">New value.</param>
        void SetAutoFocusEnabledInState(bool value);

        /// <summary>
        /// This method is used to declare whether auto focus is initialized or not. 
        /// </summary>
        /// <param name="init">Results about information.</param>
        void SetAutoFocusInitialize(string init);

        /// <summary>
        /// This method is used to start auto focus process.
        /// </summary>
        Task ExecuteAutoFocus();

        /// <summary>
        /// This method is used to reset auto focus process.
        /// </summary>
        Task ExecuteAutoFocusReset();

        /// <summary>
        /// Get lens connection information from device.
        /// </summary>
        /// <returns>Connection information about lens control.</returns>
        Task<string> GetLensConnection();

        /// <summary>
        /// Get lens status information from device.
        /// </summary>
        /// <returns>Status information about lens control.</returns>
        Task<string> GetLensStatus();

        /// <summary>
        /// Get the focal power value from device.
        /// </summary>
        /// <returns>Focal power value.</returns>
        Task<double> GetFocalPower();

        /// <summary>
        /// Get the focal power minimum value from device.
        /// </summary>
        /// <returns>Focal power min value.</returns>
        Task<double> GetFocalPowerMin();

        /// <summary>
        /// Get the focal power maximum value from device.
        /// </summary>
        /// <returns>Focal power max value.</returns>
        Task<double> GetFocalPowerMax();

        /// <summary>
        /// Get the focus stepper value from device.
        /// </summary>
        /// <returns>Focus stepper value.</returns>
        Task<double> GetFocusStepper();

        /// <summary>
        /// Get the focus stepper minimum value from device.
        /// </summary>
        /// <returns>Focus stepper min value.</returns>
        Task<double> GetFocusStepperMin();

        /// <summary>
        /// Get the focus stepper maximum value from device.
        /// </summary>
        /// <returns>Focus stepper max value.</returns>
        Task<double> GetFocusStepperMax();

        /// <summary>
        /// Get the focus stepper lower limit value from device.
        /// </summary>
        /// <returns>Focus stepper lower limit value.</returns>
        Task<double> GetFocusStepperLowerLimit();

        /// <summary>
        /// Get the focus stepper minimum lower limit value from device.
        /// </summary>
        /// <returns>Focus stepper lower limit min value.</returns>
        Task<double> GetFocusStepperLowerLimitMin();
        
        /// <summary>
        /// Get the focus stepper maximum lower limit value from device.
        /// </summary>
        /// <returns>Focus stepper limit lower max value.</returns>
        Task<double> GetFocusStepperLowerLimitMax();

        /// <summary>
        /// Get the focus stepper upper limit value from device.
        /// </summary>
        /// <returns>Focus stepper limit upper value.</returns>
        Task<double> GetFocusStepperUpperLimit();

        /// <summary>
        /// Get the focus stepper minimum upper limit value from device.
        /// </summary>
        /// <returns>Focus stepper upper limit min value.</returns>
        Task<double> GetFocusStepperUpperLimitMin();

        /// <summary>
        /// Get the focus stepper maximum upper limit value from device.
        /// </summary>
        /// <returns>Focus stepper upper limit max value.</returns>
        Task<double> GetFocusStepperUpperLimitMax();

        /// <summary>
        /// This method used to determine whether focal power feature is present or not.
        /// </summary>
        /// <returns>Returns true or false.</returns>
        bool IsFocalPowerPresent();

        /// <summary>
        /// This method used to determine whether auto focus feature is present or not.
        /// </summary>
        /// <returns>Returns true or false.</returns>
        bool IsAutoFocusPresent();

        /// <summary>
        /// This method used to determine whether Oe auto focus feature is present or not.
        /// </summary>
        /// <returns>Returns true or false.</returns>
        bool IsOeAutofocusPresent();

        /// <summary>
        /// This method used to determine whether Oe lens control feature is present or not.
        /// </summary>
        /// <returns>Returns true or false.</returns>
        bool IsOeLensControlPresent();

        /// <summary>
        /// Gets the option that indicates whether current or power is active from the device.
        /// </summary>
        /// <returns>Lens mode option.</returns>
        string GetSelectedLensModeOption();

        /// <summary>
        /// It is used to change whether Oe lens control is enabled or not.
        /// </summary>
        /// <param name="value">New value.</param>
        void SetOeLensControlEnabledInState(bool value);

        /// <summary>
        /// This method is used to change whether Oe auto focus is enabled or not.
        /// </summary>
        /// <param name="value">New value.</param>
        void SetOeAutofocusEnabledInState(bool value);

        /// <summary>
        /// This method is used to start Oe auto focus process.
        /// </summary>
        Task ExecuteOeAutoFocus();

        /// <summary>
        /// Updates the lens current in state.
        /// </summary>
        /// <param name="lensCurrent">The value of lens current.</param>
        void ChangeLensCurrentInState(float lensCurrent);

        /// <summary>
        /// Change the lens current in the device.
        /// </summary>
        /// <param name="lensCurrent">The value of lens current.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeLensCurrentInDeviceAsync(float lensCurrent, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the lens power in state.
        /// </summary>
        /// <param name="lensPower">The value of lens Power.</param>
        void ChangeLensPowerInState(float lensPower);

        /// <summary>
        /// Change the lens power in the device.
        /// </summary>
        /// <param name="lensPower">The value of lens power.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeLensPowerInDeviceAsync(float lensPower, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the AOI Offset X value in state.
        /// </summary>
        /// <param name="aoiOffsetX">The value of lens AOI Offset X.</param>
        void ChangeAoiOffsetXInState(float aoiOffsetX);

        /// <summary>
        /// Change the AOI Offset X value in the device.
        /// </summary>
        /// <param name="aoiOffsetX">The value of lens AOI Offset X.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeAoiOffsetXInDeviceAsync(float aoiOffsetX, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the AOI Offset Y value in state.
        /// </summary>
        /// <param name="aoiOffsetY">The value of lens AOI Offset Y.</param>
        void ChangeAoiOffsetYInState(float aoiOffsetY);

        /// <summary>
        /// Change the AOI Offset Y value in the device.
        /// </summary>
        /// <param name="aoiOffsetY">The value of lens AOI Offset Y.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeAoiOffsetYInDeviceAsync(float aoiOffsetY, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the Start Power value in state.
        /// </summary>
        /// <param name="startPower">The value of lens Start Power.</param>
        void ChangeStartPowerInState(float startPower);

        /// <summary>
        /// Change the Start Power value in the device.
        /// </summary>
        /// <param name="startPower">The value of Start Power.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeStartPowerInDeviceAsync(float startPower, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the Stop Power value in state.
        /// </summary>
        /// <param name="stopPower">The value of lens Stop Power.</param>
        void ChangeStopPowerInState(float stopPower);

        /// <summary>
        /// Change the Stop Power value in the device.
        /// </summary>
        /// <param name="stopPower">The value of Stop Power.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeStopPowerInDeviceAsync(float stopPower, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the Start Current value in state.
        /// </summary>
        /// <param name="startCurrent">The value of lens Start Current.</param>
        void ChangeStartCurrentInState(float startCurrent);

        /// <summary>
        /// Change the Start Current value in the device.
        /// </summary>
        /// <param name="startCurrent">The value of Start Current.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeStartCurrentInDeviceAsync(float startCurrent, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the Stop Current value in state.
        /// </summary>
        /// <param name="stopCurrent">The value of lens Stop Current.</param>
        void ChangeStopCurrentInState(float stopCurrent);

        /// <summary>
        /// Change the Stop Current value in the device.
        /// </summary>
        /// <param name="stopCurrent">The value of Stop Current.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeStopCurrentInDeviceAsync(float stopCurrent, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Updates the Autofocus Frame Count value in state.
        /// </summary>
        /// <param name="autofocusFrameCount">The value of Autofocus Frame Count.</param>
        void ChangeAutofocusFrameCountInState(float autofocusFrameCount);

        /// <summary>
        /// Change the Autofocus Frame Count value in the device.
        /// </summary>
        /// <param name="autofocusFrameCount">The value of Autofocus Frame Count.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        /// <param name="isValid">Is value is valid or not?</param>
        Task ChangeAutofocusFrameCountInDeviceAsync(float autofocusFrameCount, bool isRealTimeInputEnabled, bool isValid);

        /// <summary>
        /// Get the max positive current min from device.
        /// </summary>
        /// <returns>Max positive current min value.</returns>
        Task<double> GetMaxPositiveCurrentMin();

        /// <summary>
        /// Get the max positive current max from device.
        /// </summary>
        /// <returns>Max positive current max value.</returns>
        Task<double> GetMaxPositiveCurrentMax();

        /// <summary>
        /// Get the max negative current min from device.
        /// </summary>
        /// <returns>Max negative current min value.</returns>
        Task<double> GetMaxNegativeCurrentMin();

        /// <summary>
        /// Get the max negative current max from device.
        /// </summary>
        /// <returns>Max negative current max value.</returns>
        Task<double> GetMaxNegativeCurrentMax();

        /// <summary>
        /// Get the lens current min from device.
        /// </summary>
        /// <returns>Lens current min value.</returns>
        Task<double> GetLensCurrentMin();

        /// <summary>
        /// Get the lens current max from device.
        /// </summary>
        /// <returns>Lens current max value.</returns>
        Task<double> GetLensCurrentMax();

        /// <summary>
        /// Get the lens power min from device.
        /// </summary>
        /// <returns>Lens power min value.</returns>
        Task<double> GetLensPowerMin();

        /// <summary>
        /// Get the lens power max from device.
        /// </summary>
        /// <returns>Lens power max value.</returns>
        Task<double> GetLensPowerMax();

        /// <summary>
        /// Get the AOI offset X min from device.
        /// </summary>
        /// <returns>AOI offset X min value.</returns>
        Task<double> GetAOIOffsetXMin();

        /// <summary>
        /// Get the AOI offset X max from device.
        /// </summary>
        /// <returns>AOI offset X max value.</returns>
        Task<double> GetAOIOffsetXMax();

        /// <summary>
        /// Get the AOI offset Y min from device.
        /// </summary>
        /// <returns>AOI offset Y min value.</returns>
        Task<double> GetAOIOffsetYMin();

        /// <summary>
        /// Get the AOI offset Y max from device.
        /// </summary>
        /// <returns>AOI offset Y max value.</returns>
        Task<double> GetAOIOffsetYMax();

        /// <summary>
        /// Get the Autofocus frame count min from device.
        /// </summary>
        /// <returns>Autofocus frame count min value.</returns>
        Task<double> GetAutofocusFrameCountMin();

        /// <summary>
        /// Get the Autofocus frame count max from device.
        /// </summary>
        /// <returns>Autofocus frame count max value.</returns>
        Task<double> GetAutofocusFrameCountMax();

        /// <summary>
        /// Get the start current min from device.
        /// </summary>
        /// <returns>Start current min value.</returns>
        Task<double> GetStartCurrentMin();

        /// <summary>
        /// Get the start current max from device.
        /// </summary>
        /// <returns>Start current max value.</returns>
        Task<double> GetStartCurrentMax();

        /// <summary>
        /// Get the stop current min from device.
        /// </summary>
        /// <returns>Stop current min value.</returns>
        Task<double> GetStopCurrentMin();

        /// <summary>
        /// Get the stop current max from device.
        /// </summary>
        /// <returns>Stop current max value.</returns>
        Task<double> GetStopCurrentMax();

        /// <summary>
        /// Get the stop power min from device.
        /// </summary>
        /// <returns>Stop power min value.</returns>
        Task<double> GetStopPowerMin();

        /// <summary>
        /// Get the stop power max from device.
        /// </summary>
        /// <returns>Stop power max value.</returns>
        Task<double> GetStopPowerMax();

        /// <summary>
        /// Get the start power min from device.
        /// </summary>
        /// <returns>Start power min value.</returns>
        Task<double> GetStartPowerMin();

        /// <summary>
        /// Get the start power max from device.
        /// </summary>
        /// <returns>Start power max value.</returns>
        Task<double> GetStartPowerMax();

        /// <summary>
        /// Sets the selected AOI size option in state.
        /// </summary>
        /// <param name="value">Selected option value indicating the desired AOI size.</param>
        void SetSelectedAOISizeOptionInState(string value);

        /// <summary>
        /// Sets the selected AOI size option in the device.
        /// </summary>
        /// <param name="value">Selected option value indicating the desired AOI size.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        Task SetSelectedAOISizeOptionInDevice(string value, bool isRealTimeInputEnabled);

        /// <summary>
        /// Sets the selected ConfigData option in state.
        /// </summary>
        /// <param name="value">Selected option value indicating the desired focal power range.</param>
        void SetSelectedConfigDataOptionInState(string value);

        /// <summary>
        /// Sets the selected ConfigData option in the device.
        /// </summary>
        /// <param name="value">Selected option value indicating the desired focal power range.</param>
        /// <param name="isRealTimeInputEnabled">Is realtime input enabled or not.</param>
        Task SetSelectedConfigDataOptionInDevice(string value, bool isRealTimeInputEnabled);

        /// <summary>
        /// Sets the selected lens mode option in state.
        /// </summary>
        /// <param name="value">Selected option value indicating the desired lens mode.</param>
        void SetSelectedLensModeOptionInState(string value);
        /// <summary>
        /// Is Current Lens Mode Selected
        /// </summary>
        bool IsCurrentLensModeSelected();

        /// <summary>
        /// Is Power Lens Mode Selected
        /// </summary>
        bool IsPowerLensModeSelected();
    }
}
