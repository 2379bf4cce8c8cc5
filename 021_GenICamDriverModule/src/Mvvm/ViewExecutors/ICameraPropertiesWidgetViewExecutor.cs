/*
 * Declares the operations the camera-properties widget requests from its executor, which works
 * over a CameraPropertiesWidgetModel. Most settings come in pairs: a synchronous void ...InState
 * method, and an asynchronous ...InDevice method that takes the same value plus
 * isRealTimeInputEnabled and, for numeric values, isValid. Limit queries are awaited. SetToDevice
 * and GetValuesFromDevice take no arguments and cover the whole widget in one call each.
 */
using GenICamDriverModule.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Threading.Tasks;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    public interface ICameraPropertiesWidgetViewExecutor : IWidgetViewExecutor<CameraPropertiesWidgetModel>
    {
        Task SetToDevice();

        void GetValuesFromDevice();

        void ChangeExposureTimeInState(float exposureTimeValue);

        /// <summary>
        /// Exposure time is a float here, yet its limits come back as double; frame rate, gain and
        /// gamma limits are float.
        /// </summary>
        Task ChangeExposureTimeInDeviceAsync(float exposureTimeValue, bool isRealTimeInputEnabled, bool isValid);

        Task<double> GetExposureTimeMin();

        Task<double> GetExposureTimeMax();

        void SetRealTimeInput(bool value);

        /// <summary>
        /// Option selections here, and those for auto gain, binning and white balance, are strings,
        /// unlike the ECameraSettingOption and ECameraBinningMode values the interceptor controller
        /// takes. They carry no isValid flag.
        /// </summary>
        void SetSelectedAutoExposureOptionInState(string value);

        Task SetSelectedAutoExposureOptionInDevice(string value, bool isRealTimeInputEnabled);

        Task<float> GetFrameRateMin();

        Task<float> GetFrameRateMax();

        Task ChangeFrameRateInDeviceAsync(float frameRateValue, bool isRealTimeInputEnabled, bool isValid);

        void ChangeFrameRateInState(float frameRateValue);

        void SetFrameRateEnabledInState(bool value);

        /// <summary>
        /// Boolean settings, including the mirror flags further down, take isRealTimeInputEnabled
        /// but no isValid.
        /// </summary>
        Task SetFrameRateEnabledInDeviceAsync(bool value, bool isRealTimeInputEnabled);

        void SetSelectedAutoGainOptionInState(string value);

        Task SetSelectedAutoGainOptionInDevice(string value, bool isRealTimeInputEnabled);

        void ChangeGainInState(float gainValue);

        Task ChangeGainInDeviceAsync(float gainValue, bool isRealTimeInputEnabled, bool isValid);

        Task<float> GetGainMin();

        Task<float> GetGainMax();

        void ChangeGammaInState(float gammaValue);

        Task ChangeGammaInDeviceAsync(float gammaValue, bool isRealTimeInputEnabled, bool isValid);

        Task<float> GetGammaMin();

        Task<float> GetGammaMax();

        /// <summary>
        /// Binning and subsampling values and limits are int here, although the interceptor
        /// controller uses long for subsampling.
        /// </summary>
        void ChangeHorizontalBinningInState(int horizontalBinningValue);

        Task ChangeHorizontalBinningInDeviceAsync(int horizontalBinningValue, bool isRealTimeInputEnabled, bool isValid);

        Task<int> GetHorizontalBinningMin();
        Task<int> GetHorizontalBinningMax();

        void SetSelectedHorizontalBinningOptionInState(string selectedHorizontalBinningOption);

        Task SetSelectedHorizontalBinningOptionInDevice(string selectedHorizontalBinningOption, bool isRealTimeInputEnabled);

        Task<bool> IsBinningAllowed();
        Task<int> GetVerticalBinningMin();
        Task<int> GetVerticalBinningMax();
        void ChangeVerticalBinningInState(int verticalBinningValue);

        Task ChangeVerticalBinningInDeviceAsync(int verticalBinningValue, bool isRealTimeInputEnabled, bool isValid);

        void SetSelectedVerticalBinningOptionInState(string selectedVerticalBinningOption);

        Task SetSelectedVerticalBinningOptionInDevice(string selectedVerticalBinningOption, bool isRealTimeInputEnabled);

        void ChangeVerticalSubSamplingInState(int value);

        Task ChangeVerticalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid);

        void ChangeHorizontalSubSamplingInState(int value);

        Task ChangeHorizontalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid);

        Task<bool> IsSubSamplingAllowed();
        Task<int> GetHorizontalSubSamplingMin();
        Task<int> GetHorizontalSubSamplingMax();

        Task<int> GetVerticalSubSamplingMin();

        Task<int> GetVerticalSubSamplingMax();

        Task SetIsMirrorAroundXInDeviceAsync(bool value, bool isRealTimeInputEnabled);

        void SetIsMirrorAoundXInState(bool value);

        Task SetIsMirrorAroundYInDeviceAsync(bool value, bool isRealTimeInputEnabled);

        void SetIsMirrorAoundYInState(bool value);

        /// <summary>
        /// The width limits come from two differently named getters, GetWidthAoIMin and
        /// GetWidthMax; height has GetHeightMin and GetHeightMax.
        /// </summary>
        Task<int> GetWidthAoIMin();
        Task<int> GetWidthMax();
        void ChangeWidthInState(int widthValue);
        Task ChangeWidthInDeviceAsync(int widthValue, bool isRealTimeInputEnabled, bool isValid);

        void ChangeOffsetXInState(int offsetXValue);

        Task ChangeOffsetXInDeviceAsync(int offsetXValue, bool isRealTimeInputEnabled, bool isValid);

        Task<int> GetOffsetXMin();
        Task<int> GetHeightMin();
        Task<int> GetHeightMax();
        void ChangeHeightInState(int heightValue);

        Task ChangeHeightInDeviceAsync(int heightValue, bool isRealTimeInputEnabled, bool isValid);

        void ChangeOffsetYInState(int offsetYValue);

        Task ChangeOffsetYInDeviceAsync(int offsetYValue, bool isRealTimeInputEnabled, bool isValid);

        Task<int> GetOffsetYMin();

        /// <summary>
        /// These presence and allowed checks are synchronous bool, while IsBinningAllowed and
        /// IsSubSamplingAllowed are awaited as Task&lt;bool&gt;.
        /// </summary>
        bool IsGammaPresent();

        bool IsGainPresent();

        bool IsExposureTimeAllowed();

        bool IsFrameRateAllowed();

        void SetSelectedWhiteBalanceOptionInState(string selectedWhiteBalanceOption);

        Task SetSelectedWhiteBalanceOptionInDevice(string selectedWhiteBalanceOption, bool isRealTimeInputEnabled);
    }
}
