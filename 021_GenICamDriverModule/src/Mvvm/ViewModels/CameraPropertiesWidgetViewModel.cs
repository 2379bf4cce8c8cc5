/*
 * Binds a camera-settings panel to a view executor, holding each numeric setting (exposure time,
 * frame rate, gain, gamma, binning, sub-sampling and the area of interest) in a FloatDataModel.
 * Each setting is exposed three ways: a Text property that only stores typed text, a plain
 * property that stores the text and hands the value to the device, and a State property whose
 * setter writes the current value to the executor's state. Focus-lost commands commit the stored
 * value to state and then to the device, passing whether the Text property's range rule holds.
 * After registration the device limits are fetched in parallel and registered as range rules, and
 * only then are current values requested. Those values return through OnViewExecutorChange, which
 * copies a field only when it differs and orders the area-of-interest updates so each clamp reads
 * the limits it depends on.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.ViewExecutors;
using GenICamDriverModule.Resources;
using LorsaLix;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace GenICamDriverModule.Mvvm.ViewModels
{
    /// <summary>
    /// ViewExecutorModule, Rules, IsValid, SetWhenAvailable and SetPropertyIfStable are called
    /// unqualified and not declared here, so they are members of the generic base, which is given
    /// this class as its third type argument.
    /// </summary>
    public class CameraPropertiesWidgetViewModel : AbstractWidgetRealTimeSliderViewModel<ICameraPropertiesWidgetViewExecutor, CameraPropertiesWidgetModel, CameraPropertiesWidgetViewModel>
    {
        /// <summary>
        /// Read directly rather than through IsRealTimeInputEnabled, and passed to every
        /// per-setting device call, so whatever value was last assigned, by the user or by the
        /// model, goes with each push.
        /// </summary>
        private bool _isRealTimeInputEnabled;
        /// <summary>
        /// Every FloatDataModel field is constructed with 0f, and each range here starts at 0 to 1
        /// until OnViewExecutorChange copies the device's own limits across.
        /// </summary>
        private FloatDataModel _exposureTime = new(0f);
        private double _exposureTimeMin;
        /// <summary>
        /// Exposure limits are doubles, unlike the float limits of the other settings, which is why
        /// OnViewExecutorChange compares them with DoubleEquals.
        /// </summary>
        private double _exposureTimeMax = 1;

        private string _selectedAutoExposureOption;
        private List<string> _autoExposureOptions;

        private FloatDataModel _frameRate = new(0f);
        private float _frameRateMin;
        private float _frameRateMax = 1f;

        private bool _isFrameRateEnabled;

        private FloatDataModel _gain = new(0f);
        private float _gainMin;
        private float _gainMax = 1f;

        private string _selectedAutoGainOption;
        private List<string> _autoGainOptions;

        private FloatDataModel _gamma = new(0f);
        private float _gammaMin;
        private float _gammaMax = 1f;

        private FloatDataModel _horizontalBinning = new(0f);
        private float _horizontalBinningMin;
        private float _horizontalBinningMax = 1f;
        /// <summary>
        /// One options list serves both the horizontal and the vertical binning selections.
        /// </summary>
        private List<string> _binningOptions;
        private string _selectedHorizontalBinningOption;
        private bool _isBinningAllowed;

        private FloatDataModel _verticalBinning = new(0f);
        private string _selectedVerticalBinningOption;
        private float _verticalBinningMin;
        private float _verticalBinningMax = 1f;

        private FloatDataModel _verticalSubSampling = new(0f);
        private float _verticalSubSamplingMin;
        private float _verticalSubSamplingMax = 1f;

        private FloatDataModel _horizontalSubSampling = new(0f);
        private float _horizontalSubSamplingMin;
        private float _horizontalSubSamplingMax = 1f;
        private bool _isSubSamplingAllowed;

        private bool _isMirrorAroundX;
        private bool _isMirrorAroundY;

        private FloatDataModel _width = new(0f);
        private float _widthMin;
        /// <summary>
        /// Full width available to the area of interest. WidthMax and OffsetXMax both subtract from
        /// it, and because it starts at 0 a typed positive width with a zero offset is clamped to 0
        /// until the model supplies a real value.
        /// </summary>
        private float _maxWidthOfAoI;

        private FloatDataModel _offsetX = new(0f);
        private float _offsetXMin;

        private FloatDataModel _height = new(0f);
        /// <summary>
        /// Height counterpart of _maxWidthOfAoI, read by HeightMax and OffsetYMax.
        /// </summary>
        private float _maxHeightOfAoI;
        private float _heightMin;

        private FloatDataModel _offsetY = new(0f);
        private float _offsetYMin;

        private bool _isExposureTimeAllowed;
        private bool _isMirroringAllowed;
        private bool _isGammaAllowed;
        private bool _isGainAllowed;
        private bool _isFrameRateAllowed;
        private bool _isWhiteBalanceAllowed;
        private List<string> _whiteBalanceOptions;
        private string _selectedWhiteBalanceOption;

        /// <summary>
        /// Runs SetToDevice with no arguments. DelegateCommand built from a bare action can always
        /// execute, so whether the button is usable comes from the separate IsSetToDeviceEnabled
        /// binding.
        /// </summary>
        public ICommand SetToDeviceCommand { get; set; }

        public CameraPropertiesWidgetViewModel()
        {
            // Each focus-lost command is bound to a private handler that commits the value the
            // text box left in the matching field.
            SetToDeviceCommand = new DelegateCommand(()=> ViewExecutorModule.SetToDevice());
            ExposureTimeFocusLostCommand = new DelegateCommand(ExposureTimeFocusLost);
            FrameRateFocusLostCommand = new DelegateCommand(FrameRateFocusLost);
            GainFocusLostCommand = new DelegateCommand(GainFocusLost);
            GammaFocusLostCommand = new DelegateCommand(GammaFocusLost);
            HorizontalBinningFocusLostCommand = new DelegateCommand(HorizontalBinningFocusLost);
            VerticalBinningFocusLostCommand = new DelegateCommand(VerticalBinningFocusLost);
            HorizontalSubSamplingFocusLostCommand = new DelegateCommand(HorizontalSubSamplingFocusLost);
            VerticalSubSamplingFocusLostCommand = new DelegateCommand(VerticalSubSamplingFocusLost);
            WidthFocusLostCommand = new DelegateCommand(WidthFocusLost);
            OffsetXFocusLostCommand = new DelegateCommand(OffsetXFocusLost);
            HeightFocusLostCommand = new DelegateCommand(HeightFocusLost);
            OffsetYFocusLostCommand = new DelegateCommand(OffsetYFocusLost);
        }

        /// <summary>
        /// Writes state before the device. The cast truncates toward zero, so 12.9 becomes 12.
        /// IsValid is keyed by the Text property's name, the same name GetAoIBoundaries registers
        /// the offset Y rule under.
        /// </summary>
        private void OffsetYFocusLost()
        {
            ViewExecutorModule.ChangeOffsetYInState((int) _offsetY.Value);
            ViewExecutorModule.ChangeOffsetYInDeviceAsync((int) _offsetY.Value, _isRealTimeInputEnabled, IsValid(nameof(OffsetYText)));
        }

        /// <summary>
        /// Same state-then-device commit as OffsetYFocusLost, checked against the HeightText rule.
        /// </summary>
        private void HeightFocusLost()
        {
            ViewExecutorModule.ChangeHeightInState((int) _height.Value);
            ViewExecutorModule.ChangeHeightInDeviceAsync((int) _height.Value, _isRealTimeInputEnabled, IsValid(nameof(HeightText)));
        }

        /// <summary>
        /// Same commit for offset X, checked against the OffsetXText rule.
        /// </summary>
        private void OffsetXFocusLost()
        {
            ViewExecutorModule.ChangeOffsetXInState((int) _offsetX.Value);
            ViewExecutorModule.ChangeOffsetXInDeviceAsync((int) _offsetX.Value, _isRealTimeInputEnabled, IsValid(nameof(OffsetXText)));
        }

        /// <summary>
        /// Same commit for width, checked against the WidthText rule.
        /// </summary>
        private void WidthFocusLost()
        {
            ViewExecutorModule.ChangeWidthInState((int) _width.Value);
            ViewExecutorModule.ChangeWidthInDeviceAsync((int) _width.Value, _isRealTimeInputEnabled, IsValid(nameof(WidthText)));
        }

        /// <summary>
        /// Same commit for vertical sub-sampling. If sub-sampling was not allowed when limits were
        /// read, no rule exists under this name.
        /// </summary>
        private void VerticalSubSamplingFocusLost()
        {
            ViewExecutorModule.ChangeVerticalSubSamplingInState((int) _verticalSubSampling.Value);
            ViewExecutorModule.ChangeVerticalSubSamplingInDeviceAsync((int) _verticalSubSampling.Value, _isRealTimeInputEnabled, IsValid(nameof(VerticalSubSamplingText)));
        }

        /// <summary>
        /// Same commit for horizontal sub-sampling.
        /// </summary>
        private void HorizontalSubSamplingFocusLost()
        {
            ViewExecutorModule.ChangeHorizontalSubSamplingInState((int) _horizontalSubSampling.Value);
            ViewExecutorModule.ChangeHorizontalSubSamplingInDeviceAsync((int) _horizontalSubSampling.Value, _isRealTimeInputEnabled, IsValid(nameof(HorizontalSubSamplingText)));
        }

        /// <summary>
        /// Same commit for vertical binning, truncated to an integer like the other count-like
        /// settings.
        /// </summary>
        private void VerticalBinningFocusLost()
        {
            ViewExecutorModule.ChangeVerticalBinningInState((int) _verticalBinning.Value);
            ViewExecutorModule.ChangeVerticalBinningInDeviceAsync((int) _verticalBinning.Value, _isRealTimeInputEnabled, IsValid(nameof(VerticalBinningText)));
        }

        /// <summary>
        /// Set only from the model in OnViewExecutorChange. GetBinningBoundaries asks the executor
        /// directly and does not read this flag.
        /// </summary>
        public bool IsBinningAllowed
        {
            get => _isBinningAllowed;
            set => SetProperty(ref _isBinningAllowed, value);
        }

        /// <summary>
        /// Same commit for horizontal binning.
        /// </summary>
        private void HorizontalBinningFocusLost()
        {
            ViewExecutorModule.ChangeHorizontalBinningInState((int)_horizontalBinning.Value);
            ViewExecutorModule.ChangeHorizontalBinningInDeviceAsync((int)_horizontalBinning.Value, _isRealTimeInputEnabled, IsValid(nameof(HorizontalBinningText)));
        }

        /// <summary>
        /// Gamma, gain, frame rate and exposure time pass the float without an int cast, so
        /// fractional values reach state and device unchanged.
        /// </summary>
        private void GammaFocusLost()
        {
            ViewExecutorModule.ChangeGammaInState(_gamma.Value);
            ViewExecutorModule.ChangeGammaInDeviceAsync(_gamma.Value, _isRealTimeInputEnabled, IsValid(nameof(GammaText)));
        }

        /// <summary>
        /// Same uncast commit for gain.
        /// </summary>
        private void GainFocusLost()
        {
            ViewExecutorModule.ChangeGainInState(_gain.Value);
            ViewExecutorModule.ChangeGainInDeviceAsync(_gain.Value, _isRealTimeInputEnabled, IsValid(nameof(GainText)));
        }

        /// <summary>
        /// Same uncast commit for frame rate.
        /// </summary>
        private void FrameRateFocusLost()
        {
            ViewExecutorModule.ChangeFrameRateInState(_frameRate.Value);
            ViewExecutorModule.ChangeFrameRateInDeviceAsync(_frameRate.Value, _isRealTimeInputEnabled, IsValid(nameof(FrameRateText)));
        }

        /// <summary>
        /// Same uncast commit for exposure time. Its text has already been rounded to a whole
        /// number by the exposure setters.
        /// </summary>
        private void ExposureTimeFocusLost()
        {
            ViewExecutorModule.ChangeExposureTimeInState(_exposureTime.Value);
            ViewExecutorModule.ChangeExposureTimeInDeviceAsync(_exposureTime.Value, _isRealTimeInputEnabled, IsValid(nameof(ExposureTimeText)));
        }

        public ICommand ExposureTimeFocusLostCommand { get; set; }
        public ICommand FrameRateFocusLostCommand { get; set; }
        public ICommand GainFocusLostCommand { get; set; }
        public ICommand GammaFocusLostCommand { get; set; }
        public ICommand HorizontalBinningFocusLostCommand { get; set; }
        public ICommand VerticalBinningFocusLostCommand { get; set; }
        public ICommand HorizontalSubSamplingFocusLostCommand { get; set; }
        public ICommand VerticalSubSamplingFocusLostCommand { get; set; }
        public ICommand WidthFocusLostCommand { get; set; }
        public ICommand OffsetXFocusLostCommand { get; set; }
        public ICommand HeightFocusLostCommand { get; set; }
        public ICommand OffsetYFocusLostCommand { get; set; }

        /// <summary>
        /// Has no backing field, so the IsRealTimeInputEnabled setter raises the change
        /// notification for it.
        /// </summary>
        public bool IsSetToDeviceEnabled => !IsRealTimeInputEnabled;

        /// <summary>
        /// OnViewExecutorChange replaces these lists by reference and never edits their contents.
        /// </summary>
        public List<string> AutoExposureOptions
        {
            get => _autoExposureOptions;
            set => SetProperty(ref _autoExposureOptions, value);
        }

        public List<string> WhiteBalanceOptions
        {
            get => _whiteBalanceOptions;
            set => SetProperty(ref _whiteBalanceOptions, value);
        }

        public List<string> BinningOptions
        {
            get => _binningOptions;
            set => SetProperty(ref _binningOptions, value);
        }

        public List<string> AutoGainOptions
        {
            get => _autoGainOptions;
            set => SetProperty(ref _autoGainOptions, value);
        }

        /// <summary>
        /// The executor is called on every assignment, even when SetProperty finds no change, and
        /// here the device is called before state. OnViewExecutorChange compares before assigning
        /// so that an incoming model is not sent back.
        /// </summary>
        public bool IsMirrorAroundX
        {
            get => _isMirrorAroundX;
            set
            {
                SetProperty(ref _isMirrorAroundX, value);
                ViewExecutorModule.SetIsMirrorAroundXInDeviceAsync(value, _isRealTimeInputEnabled);
                ViewExecutorModule.SetIsMirrorAoundXInState(value);
            }
        }

        /// <summary>
        /// Same device-then-state order as IsMirrorAroundX.
        /// </summary>
        public bool IsMirrorAroundY
        {
            get => _isMirrorAroundY;
            set
            {
                SetProperty(ref _isMirrorAroundY, value);
                ViewExecutorModule.SetIsMirrorAroundYInDeviceAsync(value, _isRealTimeInputEnabled);
                ViewExecutorModule.SetIsMirrorAoundYInState(value);
            }
        }

        /// <summary>
        /// Forwards the backing field after SetProperty, writing state before device, which is the
        /// reverse of the mirror setters. Both calls run on every assignment, including a repeated
        /// or null value.
        /// </summary>
        public string SelectedAutoExposureOption
        {
            get => _selectedAutoExposureOption;
            set
            {
                SetProperty(ref _selectedAutoExposureOption, value);
                ViewExecutorModule.SetSelectedAutoExposureOptionInState(_selectedAutoExposureOption);
                ViewExecutorModule.SetSelectedAutoExposureOptionInDevice(_selectedAutoExposureOption, _isRealTimeInputEnabled);
            }
        }

        /// <summary>
        /// Same state-then-device forwarding as SelectedAutoExposureOption.
        /// </summary>
        public string SelectedWhiteBalanceOption
        {
            get => _selectedWhiteBalanceOption;
            set
            {
                SetProperty(ref _selectedWhiteBalanceOption, value);
                ViewExecutorModule.SetSelectedWhiteBalanceOptionInState(_selectedWhiteBalanceOption);
                ViewExecutorModule.SetSelectedWhiteBalanceOptionInDevice(_selectedWhiteBalanceOption, _isRealTimeInputEnabled);
            }
        }

        /// <summary>
        /// Horizontal and vertical binning selections are forwarded separately but share
        /// BinningOptions.
        /// </summary>
        public string SelectedHorizontalBinningOption
        {
            get => _selectedHorizontalBinningOption;
            set
            {
                SetProperty(ref _selectedHorizontalBinningOption, value);
                ViewExecutorModule.SetSelectedHorizontalBinningOptionInState(_selectedHorizontalBinningOption);
                ViewExecutorModule.SetSelectedHorizontalBinningOptionInDevice(_selectedHorizontalBinningOption, _isRealTimeInputEnabled);
            }
        }

        public string SelectedVerticalBinningOption
        {
            get => _selectedVerticalBinningOption;
            set
            {
                SetProperty(ref _selectedVerticalBinningOption, value);
                ViewExecutorModule.SetSelectedVerticalBinningOptionInState(_selectedVerticalBinningOption);
                ViewExecutorModule.SetSelectedVerticalBinningOptionInDevice(_selectedVerticalBinningOption, _isRealTimeInputEnabled);
            }
        }

        /// <summary>
        /// Same forwarding pattern, used for the auto gain selection.
        /// </summary>
        public string SelectedAutoGainOption
        {
            get => _selectedAutoGainOption;
            set
            {
                SetProperty(ref _selectedAutoGainOption, value);
                ViewExecutorModule.SetSelectedAutoGainOptionInState(_selectedAutoGainOption);
                ViewExecutorModule.SetSelectedAutoGainOptionInDevice(_selectedAutoGainOption, _isRealTimeInputEnabled);
            }
        }

        /// <summary>
        /// Assigned from the model as well as from the view. Every assignment reaches
        /// SetRealTimeInput, and later device pushes read the new value from the field.
        /// </summary>
        public bool IsRealTimeInputEnabled
        {
            get => _isRealTimeInputEnabled;
            set
            {
                SetProperty(ref _isRealTimeInputEnabled, value);
                RaisePropertyChanged(nameof(IsSetToDeviceEnabled));
                ViewExecutorModule.SetRealTimeInput(value);
            }
        }

        /// <summary>
        /// Device then state, like the mirror setters, on every assignment.
        /// </summary>
        public bool IsFrameRateEnabled
        {
            get => _isFrameRateEnabled;
            set
            {
                SetProperty(ref _isFrameRateEnabled, value);
                ViewExecutorModule.SetFrameRateEnabledInDeviceAsync(value, _isRealTimeInputEnabled);
                ViewExecutorModule.SetFrameRateEnabledInState(value);
            }
        }

        public bool IsWhiteBalanceAllowed
        {
            get => _isWhiteBalanceAllowed;
            set => SetProperty(ref _isWhiteBalanceAllowed, value);
        }

        /// <summary>
        /// Bound to the edited text. It stores the raw text without rounding and calls nothing on
        /// the executor, so typing alone changes neither state nor device until
        /// GainFocusLostCommand runs. Its name is the key for the gain range rule.
        /// </summary>
        public string GainText
        {
            get => _gain.Representation;
            set => SetProperty(ref _gain, value);
        }

        /// <summary>
        /// Stores the text and pushes to the device only when SetProperty reports a change and
        /// Value is not NaN, with the push handed to SetWhenAvailable as a callback. Unlike
        /// GainFocusLost it never writes state. OnViewExecutorChange also assigns through here.
        /// </summary>
        public string Gain
        {
            get => _gain.Representation;
            set
            {
                if (SetProperty(ref _gain, value) && !Double.IsNaN(_gain.Value) && !Single.IsNaN(_gain.Value))
                {
                    SetWhenAvailable(_gain, () => { ViewExecutorModule.ChangeGainInDeviceAsync(_gain.Value, _isRealTimeInputEnabled, IsValid(nameof(GainText))); });
                }
            }
        }

        /// <summary>
        /// The setter ignores its incoming value: it passes the current _gain to
        /// SetPropertyIfStable together with a callback that writes that field's value to state.
        /// </summary>
        public string GainState
        {
            get => _gain.Representation;
            set => SetPropertyIfStable(_gain, () => { ViewExecutorModule.ChangeGainInState(_gain.Value); });
        }

        /// <summary>
        /// Plain notifying limits. Changing them does not touch the range rule registered in
        /// GetGainBoundaries, which keeps the limits read at registration.
        /// </summary>
        public float GainMin
        {
            get => _gainMin;
            set => SetProperty(ref _gainMin, value);
        }

        public float GainMax
        {
            get => _gainMax;
            set => SetProperty(ref _gainMax, value);
        }

        /// <summary>
        /// Same raw-text store as GainText, keyed for the gamma rule.
        /// </summary>
        public string GammaText
        {
            get => _gamma.Representation;
            set => SetProperty(ref _gamma, value);
        }

        /// <summary>
        /// Same conditional device push as Gain, for gamma.
        /// </summary>
        public string Gamma
        {
            get => _gamma.Representation;
            set
            {
                if (SetProperty(ref _gamma, value) && !Double.IsNaN(_gamma.Value) && !Single.IsNaN(_gamma.Value))
                {
                    SetWhenAvailable(_gamma, () => { ViewExecutorModule.ChangeGammaInDeviceAsync(_gamma.Value, _isRealTimeInputEnabled, IsValid(nameof(GammaText))); });
                }
            }
        }

        /// <summary>
        /// Same as GainState: the incoming value is ignored and the current gamma goes to state.
        /// </summary>
        public string GammaState
        {
            get => _gamma.Representation;
            set => SetPropertyIfStable(_gamma, () => { ViewExecutorModule.ChangeGammaInState(_gamma.Value); });
        }

        public float GammaMin
        {
            get => _gammaMin;
            set => SetProperty(ref _gammaMin, value);
        }

        public float GammaMax
        {
            get => _gammaMax;
            set => SetProperty(ref _gammaMax, value);
        }

        /// <summary>
        /// Raw text, not rounded, so fractional frame rates such as 29.97 are kept.
        /// </summary>
        public string FrameRateText
        {
            get => _frameRate.Representation;
            set => SetProperty(ref _frameRate, value);
        }

        /// <summary>
        /// Same conditional device push as Gain, for frame rate.
        /// </summary>
        public string FrameRate
        {
            get => _frameRate.Representation;
            set
            {
                if (SetProperty(ref _frameRate, value) && !Double.IsNaN(_frameRate.Value) && !Single.IsNaN(_frameRate.Value))
                {
                    SetWhenAvailable(_frameRate, () => { ViewExecutorModule.ChangeFrameRateInDeviceAsync(_frameRate.Value, _isRealTimeInputEnabled, IsValid(nameof(FrameRateText))); });
                }
            }
        }

        /// <summary>
        /// Writes the current frame rate to state through SetPropertyIfStable.
        /// </summary>
        public string FrameRateState
        {
            get => _frameRate.Representation;
            set => SetPropertyIfStable(_frameRate, () => { ViewExecutorModule.ChangeFrameRateInState(_frameRate.Value); });
        }

        public float FrameRateMin
        {
            get => _frameRateMin;
            set => SetProperty(ref _frameRateMin, value);
        }

        public float FrameRateMax
        {
            get => _frameRateMax;
            set => SetProperty(ref _frameRateMax, value);
        }

        /// <summary>
        /// Parses with the current culture and rounds to a whole number before storing, so "2.6"
        /// becomes "3". Math.Round rounds halves to even, so "2.5" becomes "2" and "3.5" becomes
        /// "4". Text that does not parse is stored unchanged.
        /// </summary>
        public string HorizontalBinningText
        {
            get => _horizontalBinning.Representation;
            set => SetProperty(ref _horizontalBinning, double.TryParse(value, out var horizontalBinning)
                ? Math.Round(horizontalBinning).ToString(CultureInfo.CurrentCulture)
                : value);
        }

        /// <summary>
        /// Rounds the same way before SetProperty, so whenever parsing succeeds the device receives
        /// the rounded value and the int cast in the callback has no fraction left to drop.
        /// </summary>
        public string HorizontalBinning
        {
            get => _horizontalBinning.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var horizontalBinning) 
                    ? Math.Round(horizontalBinning).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _horizontalBinning, convertedString) && !Double.IsNaN(_horizontalBinning.Value) && !Single.IsNaN(_horizontalBinning.Value))
                {
                    SetWhenAvailable(_horizontalBinning, () =>
                        ViewExecutorModule.ChangeHorizontalBinningInDeviceAsync((int)_horizontalBinning.Value, _isRealTimeInputEnabled, IsValid(nameof(HorizontalBinningText))));
                }
            }
        }

        /// <summary>
        /// Writes the current horizontal binning, cast to int, to state.
        /// </summary>
        public string HorizontalBinningState
        {
            get => _horizontalBinning.Representation;
            set => SetPropertyIfStable(_horizontalBinning, () => { ViewExecutorModule.ChangeHorizontalBinningInState((int)_horizontalBinning.Value); });
        }

        public float HorizontalBinningMin
        {
            get => _horizontalBinningMin;
            set => SetProperty(ref _horizontalBinningMin, value);
        }

        public float HorizontalBinningMax
        {
            get => _horizontalBinningMax;
            set => SetProperty(ref _horizontalBinningMax, value);
        }

        /// <summary>
        /// Same rounding as HorizontalBinningText, for vertical binning.
        /// </summary>
        public string VerticalBinningText
        {
            get => _verticalBinning.Representation;
            set => SetProperty(ref _verticalBinning, double.TryParse(value, out var verticalBinning)
                    ? Math.Round(verticalBinning).ToString(CultureInfo.CurrentCulture)
                    :  value);
        }

        /// <summary>
        /// Same rounding and conditional device push as HorizontalBinning.
        /// </summary>
        public string VerticalBinning
        {
            get => _verticalBinning.Representation;
            set
            {
                var convertedString= double.TryParse(value, out var verticalBinning) 
                    ? Math.Round(verticalBinning).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _verticalBinning, convertedString) && !Double.IsNaN(_verticalBinning.Value) && !Single.IsNaN(_verticalBinning.Value))
                {
                    SetWhenAvailable(_verticalBinning,  () => ViewExecutorModule.ChangeVerticalBinningInDeviceAsync((int)_verticalBinning.Value, _isRealTimeInputEnabled, IsValid(nameof(VerticalBinningText))));
                }
            }
        }

        /// <summary>
        /// Writes the current vertical binning to state.
        /// </summary>
        public string VerticalBinningState
        {
            get => _verticalBinning.Representation;
            set => SetPropertyIfStable(_verticalBinning, () => { ViewExecutorModule.ChangeVerticalBinningInState((int)_verticalBinning.Value); });
        }

        public float VerticalBinningMin
        {
            get => _verticalBinningMin;
            set => SetProperty(ref _verticalBinningMin, value);
        }

        public float VerticalBinningMax
        {
            get => _verticalBinningMax;
            set => SetProperty(ref _verticalBinningMax, value);
        }

        /// <summary>
        /// Same whole-number rounding, for horizontal sub-sampling.
        /// </summary>
        public string HorizontalSubSamplingText
        {
            get => _horizontalSubSampling.Representation;
            set => SetProperty(ref _horizontalSubSampling, double.TryParse(value, out var horizontalSubSampling)
                    ? Math.Round(horizontalSubSampling).ToString(CultureInfo.CurrentCulture)
                    : value);
        }

        /// <summary>
        /// Rounds, stores, and pushes the integer to the device when the value changed and is not
        /// NaN.
        /// </summary>
        public string HorizontalSubSampling
        {
            get => _horizontalSubSampling.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var horizontalSubSampling) 
                    ? Math.Round(horizontalSubSampling).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _horizontalSubSampling, convertedString) && !Double.IsNaN(_horizontalSubSampling.Value) && !Single.IsNaN(_horizontalSubSampling.Value))
                {
                    SetWhenAvailable(_horizontalSubSampling, () => ViewExecutorModule.ChangeHorizontalSubSamplingInDeviceAsync((int) _horizontalSubSampling.Value, _isRealTimeInputEnabled, IsValid(nameof(HorizontalSubSamplingText))));
                }
            }
        }

        /// <summary>
        /// Writes the current horizontal sub-sampling to state.
        /// </summary>
        public string HorizontalSubSamplingState
        {
            get => _horizontalSubSampling.Representation;
            set => SetPropertyIfStable(_horizontalSubSampling, () => { ViewExecutorModule.ChangeHorizontalSubSamplingInState((int)_horizontalSubSampling.Value); });
        }

        public float HorizontalSubSamplingMin
        {
            get => _horizontalSubSamplingMin;
            set => SetProperty(ref _horizontalSubSamplingMin, value);
        }

        public float HorizontalSubSamplingMax
        {
            get => _horizontalSubSamplingMax;
            set => SetProperty(ref _horizontalSubSamplingMax, value);
        }

        /// <summary>
        /// Same whole-number rounding, for vertical sub-sampling.
        /// </summary>
        public string VerticalSubSamplingText
        {
            get => _verticalSubSampling.Representation;
            set => SetProperty(ref _verticalSubSampling, double.TryParse(value, out var verticalSubSampling)
                    ? Math.Round(verticalSubSampling).ToString(CultureInfo.CurrentCulture)
                    : value);
        }

        /// <summary>
        /// Same rounding and conditional push, for vertical sub-sampling.
        /// </summary>
        public string VerticalSubSampling
        {
            get => _verticalSubSampling.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var verticalSubSampling) 
                    ? Math.Round(verticalSubSampling).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _verticalSubSampling, convertedString) && !Double.IsNaN(_verticalSubSampling.Value) && !Single.IsNaN(_verticalSubSampling.Value))
                {
                    SetWhenAvailable(_verticalSubSampling, () => ViewExecutorModule.ChangeVerticalSubSamplingInDeviceAsync((int) _verticalSubSampling.Value, _isRealTimeInputEnabled, IsValid(nameof(VerticalSubSamplingText))));
                }
            }
        }

        /// <summary>
        /// Writes the current vertical sub-sampling to state.
        /// </summary>
        public string VerticalSubSamplingState
        {
            get => _verticalSubSampling.Representation;
            set => SetPropertyIfStable(_verticalSubSampling, () => { ViewExecutorModule.ChangeVerticalSubSamplingInState((int)_verticalSubSampling.Value); });
        }

        public float VerticalSubSamplingMin
        {
            get => _verticalSubSamplingMin;
            set => SetProperty(ref _verticalSubSamplingMin, value);
        }

        public float VerticalSubSamplingMax
        {
            get => _verticalSubSamplingMax;
            set => SetProperty(ref _verticalSubSamplingMax, value);
        }

        /// <summary>
        /// Rounds to a whole number even though exposure is stored and sent as a float, so "1500.7"
        /// becomes "1501".
        /// </summary>
        public string ExposureTimeText
        {
            get => _exposureTime.Representation;
            set => SetProperty(ref _exposureTime, double.TryParse(value, out var exposureTime)
                    ? Math.Round(exposureTime).ToString(CultureInfo.CurrentCulture)
                    : value);
        }

        /// <summary>
        /// OnViewExecutorChange routes the model's exposure through here. A device value of 1500.7
        /// is stored as "1501", and if that counts as a change it is pushed back to the device as
        /// 1501.
        /// </summary>
        public string ExposureTime
        {
            get => _exposureTime.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var exposureTime) 
                    ? Math.Round(exposureTime).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _exposureTime, convertedString) && !Double.IsNaN(_exposureTime.Value) && !Single.IsNaN(_exposureTime.Value))
                {
                    SetWhenAvailable(_exposureTime, () => ViewExecutorModule.ChangeExposureTimeInDeviceAsync(_exposureTime.Value, _isRealTimeInputEnabled, IsValid(nameof(ExposureTimeText))));
                }
            }
        }

        /// <summary>
        /// Writes the current exposure time to state.
        /// </summary>
        public string ExposureTimeState
        {
            get => _exposureTime.Representation;
            set => SetPropertyIfStable(_exposureTime, () => { ViewExecutorModule.ChangeExposureTimeInState(_exposureTime.Value); });
        }

        public double ExposureTimeMin
        {
            get => _exposureTimeMin;
            set => SetProperty(ref _exposureTimeMin, value);
        }

        public double ExposureTimeMax
        {
            get => _exposureTimeMax;
            set => SetProperty(ref _exposureTimeMax, value);
        }

        /// <summary>
        /// Rounds, snaps toward zero to a multiple of 4 by integer division, caps at WidthMax, then
        /// casts to int. For example, with MaxWidthOfAoI 1280 and offset 16, "1286.4" becomes 1286,
        /// then 1284, then Min(1284, 1264.0001), which is stored as "1264". A negative -6 becomes
        /// -4.
        /// </summary>
        public string WidthText
        {
            get => _width.Representation;
            set => SetProperty(ref _width, double.TryParse(value, out var width)
                ? ((int)Math.Min((int)Math.Round(width) / 4 * 4, WidthMax)).ToString(CultureInfo.CurrentCulture)
                : value);
        }

        /// <summary>
        /// Applies the same snap and cap before SetProperty. A model width that is not a multiple
        /// of 4, such as 1283, is stored as 1280 and pushed to the device if it changed.
        /// </summary>
        public string Width
        {
            get => _width.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var widthState)
                    ? ((int)Math.Min((int)Math.Round(widthState) / 4 * 4, WidthMax)).ToString(CultureInfo.CurrentCulture)
                    : value;
                if (SetProperty(ref _width, convertedString) && !Double.IsNaN(_width.Value) && !Single.IsNaN(_width.Value))
                {
                    SetWhenAvailable(_width,() => ViewExecutorModule.ChangeWidthInDeviceAsync((int)_width.Value, _isRealTimeInputEnabled, IsValid(nameof(WidthText))));
                }
            }
        }

        /// <summary>
        /// Writes the current width to state.
        /// </summary>
        public string WidthState
        {
            get => _width.Representation;
            set => SetPropertyIfStable(_width, () => { ViewExecutorModule.ChangeWidthInState((int)_width.Value); });
        }

        public float WidthMin
        {
            get => _widthMin;
            set => SetProperty(ref _widthMin, value);
        }

        /// <summary>
        /// Recomputed from the current offset on every read. The 0.0001 margin lets an exact fit
        /// survive the later int cast: 1280 minus 16 gives 1264.0001, which casts to 1264, whereas
        /// a float result just under 1264 would cast to 1263.
        /// </summary>
        public float WidthMax => _maxWidthOfAoI - _offsetX.Value + 0.0001f;

        /// <summary>
        /// Same snap and cap as WidthText, using HeightMax. With MaxHeightOfAoI 1024 and offset 0,
        /// "723" becomes 720.
        /// </summary>
        public string HeightText
        {
            get => _height.Representation;
            set => SetProperty(ref _height, double.TryParse(value, out var height)
                ? ((int)Math.Min((int)Math.Round(height) / 4 * 4, HeightMax)).ToString(CultureInfo.CurrentCulture) 
                : value);
        }

        /// <summary>
        /// Same conversion and conditional device push as Width, for height.
        /// </summary>
        public string Height
        {
            get => _height.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var heightState)
                    ? ((int)Math.Min((int)Math.Round(heightState) / 4 * 4, HeightMax)).ToString(CultureInfo.CurrentCulture)
                    : value;
                if (SetProperty(ref _height, convertedString) && !Double.IsNaN(_height.Value) && !Single.IsNaN(_height.Value))
                {
                    SetWhenAvailable(_height, () => ViewExecutorModule.ChangeHeightInDeviceAsync((int) _height.Value, _isRealTimeInputEnabled, IsValid(nameof(HeightText))));
                }
            }
        }

        /// <summary>
        /// Writes the current height to state.
        /// </summary>
        public string HeightState
        {
            get => _height.Representation;
            set => SetPropertyIfStable(_height, () => { ViewExecutorModule.ChangeHeightInState((int)_height.Value); });
        }

        public float HeightMin
        {
            get => _heightMin;
            set => SetProperty(ref _heightMin, value);
        }

        /// <summary>
        /// Height counterpart of WidthMax: the available height minus offset Y, plus the same
        /// margin against truncation.
        /// </summary>
        public float HeightMax => _maxHeightOfAoI - _offsetY.Value + 0.0001f;

        /// <summary>
        /// Also snapped to a multiple of 4, but capped by OffsetXMax, which depends on the current
        /// width. With a 1920 maximum and width 1600, "500" is capped to 320.
        /// </summary>
        public string OffsetXText
        {
            get => _offsetX.Representation;
            set => SetProperty(ref _offsetX, double.TryParse(value, out var offsetX) 
                    ? ((int)Math.Min((int)Math.Round(offsetX) / 4 * 4, OffsetXMax)).ToString(CultureInfo.CurrentCulture)
                    : value);
        }

        /// <summary>
        /// Same snap and cap as OffsetXText, followed by the conditional device push.
        /// </summary>
        public string OffsetX
        {
            get => _offsetX.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var offsetXState) 
                    ? ((int)Math.Min((int)Math.Round(offsetXState) / 4 * 4, OffsetXMax)).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _offsetX, convertedString) && !Double.IsNaN(_offsetX.Value) && !Single.IsNaN(_offsetX.Value))
                {
                    SetWhenAvailable(_offsetX,() => ViewExecutorModule.ChangeOffsetXInDeviceAsync((int)_offsetX.Value, _isRealTimeInputEnabled, IsValid(nameof(OffsetXText))));
                }
            }
        }

        /// <summary>
        /// Writes the current offset X to state.
        /// </summary>
        public string OffsetXState
        {
            get => _offsetX.Representation;
            set => SetPropertyIfStable(_offsetX, () => { ViewExecutorModule.ChangeOffsetXInState((int)_offsetX.Value); });
        }

        public float OffsetXMin
        {
            get => _offsetXMin;
            set => SetProperty(ref _offsetXMin, value);
        }

        /// <summary>
        /// Mirror of WidthMax. Together the two caps keep offset plus width within the maximum
        /// width, whichever of the two is edited.
        /// </summary>
        public float OffsetXMax => _maxWidthOfAoI - _width.Value + 0.0001f;

        public string OffsetYText
        {
            get => _offsetY.Representation;
            set => SetProperty(ref _offsetY, double.TryParse(value, out var offsetY) 
                    ? ((int)Math.Min((int)Math.Round(offsetY) / 4 * 4, OffsetYMax)).ToString(CultureInfo.CurrentCulture) 
                    : value);
        }

        /// <summary>
        /// Same snap and cap as OffsetYText, followed by the conditional device push.
        /// </summary>
        public string OffsetY
        {
            get => _offsetY.Representation;
            set
            {
                var convertedString = double.TryParse(value, out var offsetYState) 
                    ? ((int)Math.Min((int)Math.Round(offsetYState) / 4 * 4, OffsetYMax)).ToString(CultureInfo.CurrentCulture) 
                    : value;
                if (SetProperty(ref _offsetY, convertedString) && !Double.IsNaN(_offsetY.Value) && !Single.IsNaN(_offsetY.Value))
                {
                    SetWhenAvailable(_offsetY,() => ViewExecutorModule.ChangeOffsetYInDeviceAsync((int)_offsetY.Value, _isRealTimeInputEnabled, IsValid(nameof(OffsetYText))));
                }
            }
        }

        /// <summary>
        /// Writes the current offset Y to state.
        /// </summary>
        public string OffsetYState
        {
            get => _offsetY.Representation;
            set => SetPropertyIfStable(_offsetY, () => { ViewExecutorModule.ChangeOffsetYInState((int)_offsetY.Value); });
        }

        public float OffsetYMin
        {
            get => _offsetYMin;
            set => SetProperty(ref _offsetYMin, value);
        }

        /// <summary>
        /// Mirror of HeightMax, keeping offset Y plus height within MaxHeightOfAoI.
        /// </summary>
        public float OffsetYMax => _maxHeightOfAoI - _height.Value + 0.0001f;

        /// <summary>
        /// Assigned here only from OnViewExecutorChange. WidthMax and OffsetXMax read its field
        /// each time they are evaluated.
        /// </summary>
        public float MaxWidthOfAoI
        {
            get => _maxWidthOfAoI;
            set => SetProperty(ref _maxWidthOfAoI, value);
        }

        /// <summary>
        /// Height counterpart of MaxWidthOfAoI, read by HeightMax and OffsetYMax.
        /// </summary>
        public float MaxHeightOfAoI
        {
            get => _maxHeightOfAoI;
            set => SetProperty(ref _maxHeightOfAoI, value);
        }

        /// <summary>
        /// Starts ReadValues without awaiting it, so registration returns at once while the limits
        /// are fetched in the background.
        /// </summary>
        public override void PostRegistration()
        {
            ReadValues();
        }

        /// <summary>
        /// The seven boundary reads run concurrently, and GetValuesFromDevice runs only after every
        /// one has finished, so the range rules exist before current values are requested. If any
        /// read throws, Task.WhenAll faults and GetValuesFromDevice is not reached.
        /// </summary>
        private async Task ReadValues()
        {
            await Task.WhenAll([
                GetExposureTimeBoundaries(), 
                GetFrameRateBoundaries(),
                GetGainBoundaries(),
                GetGammaBoundaries(),
                GetBinningBoundaries(),
                GetSubSamplingBoundaries(),
                GetAoIBoundaries()
            ]);

            ViewExecutorModule.GetValuesFromDevice();
        }

        /// <summary>
        /// Reads the six limits one after another. Both offset rules use the full width or height
        /// as their upper bound, so the combined limit of offset plus size is enforced only by the
        /// clamps in the setters.
        /// </summary>
        private async Task GetAoIBoundaries()
        {
            var widthMin = await ViewExecutorModule.GetWidthAoIMin();
            var widthMaxAoI = await ViewExecutorModule.GetWidthMax();
            var offsetXMin = await ViewExecutorModule.GetOffsetXMin();
            var heightMin = await ViewExecutorModule.GetHeightMin();
            var heightMaxAoI = await ViewExecutorModule.GetHeightMax();
            var offsetYMin = await ViewExecutorModule.GetOffsetYMin();

            // Each rule is keyed by the Text property's name, the same key IsValid receives, and
            // its selector reads the private field through the view model instance passed in.
            Rules.AddRange(nameof(WidthText), Localization.CameraProperties_Validation_Width, widthMin, widthMaxAoI, x=> x._width.Value, true, true);
            Rules.AddRange(nameof(OffsetXText), Localization.CameraProperties_Validation_OffsetX, offsetXMin, widthMaxAoI, x=> x._offsetX.Value, true, true);
            Rules.AddRange(nameof(HeightText), Localization.CameraProperties_Validation_Height, heightMin, heightMaxAoI, x=> x._height.Value, true, true);
            Rules.AddRange(nameof(OffsetYText), Localization.CameraProperties_Validation_OffsetY, offsetYMin, heightMaxAoI, x=> x._offsetY.Value, true, true);
        }

        /// <summary>
        /// Asks the executor, awaited, whether sub-sampling is allowed. When it is not, no range
        /// rule is added under either sub-sampling name.
        /// </summary>
        private async Task GetSubSamplingBoundaries()
        {
            if (await ViewExecutorModule.IsSubSamplingAllowed())
            {
                var horizontalSubSamplingMin = await ViewExecutorModule.GetHorizontalSubSamplingMin();
                var horizontalSubSamplingMax = await ViewExecutorModule.GetHorizontalSubSamplingMax();
                // The horizontal rule is registered before the vertical limits are read, so a
                // failure while reading the vertical limits still leaves the horizontal rule in
                // place.
                Rules.AddRange(nameof(HorizontalSubSamplingText), Localization.CameraProperties_Validation_HorizontalSubSampling, horizontalSubSamplingMin, horizontalSubSamplingMax, x=> x._horizontalSubSampling.Value, true, true);

                var verticalSubSamplingMin = await ViewExecutorModule.GetVerticalSubSamplingMin();
                var verticalSubSamplingMax = await ViewExecutorModule.GetVerticalSubSamplingMax();

                Rules.AddRange(nameof(VerticalSubSamplingText), Localization.CameraProperties_Validation_VerticalSubSampling, verticalSubSamplingMin, verticalSubSamplingMax, x=> x._verticalSubSampling.Value, true, true);
            }
        }

        /// <summary>
        /// Same pattern as sub-sampling: an awaited permission check, then horizontal then vertical
        /// rules.
        /// </summary>
        private async Task GetBinningBoundaries()
        {
            if (await ViewExecutorModule.IsBinningAllowed())
            {
                var horizontalBinningMin = await ViewExecutorModule.GetHorizontalBinningMin();
                var horizontalBinningMax = await ViewExecutorModule.GetHorizontalBinningMax();

                Rules.AddRange(nameof(HorizontalBinningText), Localization.CameraProperties_Validation_HorizontalBinning, horizontalBinningMin, horizontalBinningMax, x=> x._horizontalBinning.Value, true, true);

                var verticalBinningMin = await ViewExecutorModule.GetVerticalBinningMin();
                var verticalBinningMax = await ViewExecutorModule.GetVerticalBinningMax();

                Rules.AddRange(nameof(VerticalBinningText), Localization.CameraProperties_Validation_VerticalBinning, verticalBinningMin, verticalBinningMax, x=> x._verticalBinning.Value, true, true);
            }
        }

        /// <summary>
        /// The presence check is synchronous. When gamma is absent nothing is awaited, so the task
        /// completes synchronously and adds no rule.
        /// </summary>
        private async Task GetGammaBoundaries()
        {
            if (ViewExecutorModule.IsGammaPresent())
            {
                var gammaMin = await ViewExecutorModule.GetGammaMin();
                var gammaMax = await ViewExecutorModule.GetGammaMax();
                Rules.AddRange(nameof(GammaText), Localization.CameraProperties_Validation_Gamma, gammaMin, gammaMax, x=> x._gamma.Value, true, true);
            }
        }

        /// <summary>
        /// Same presence-gated rule registration, for gain.
        /// </summary>
        private async Task GetGainBoundaries()
        {
            if (ViewExecutorModule.IsGainPresent())
            {
                var gainMin = await ViewExecutorModule.GetGainMin();
                var gainMax = await ViewExecutorModule.GetGainMax();
                Rules.AddRange(nameof(GainText), Localization.CameraProperties_Validation_Gain, gainMin, gainMax, x=> x._gain.Value, true, true);
            }
        }

        /// <summary>
        /// Same gate for exposure time, with double limits.
        /// </summary>
        private async Task GetExposureTimeBoundaries()
        {
            if (ViewExecutorModule.IsExposureTimeAllowed())
            {
                var exposureTimeMin = await ViewExecutorModule.GetExposureTimeMin();
                var exposureTimeMax = await ViewExecutorModule.GetExposureTimeMax();
                Rules.AddRange(nameof(ExposureTimeText), Localization.CameraProperties_Validation_ExposureTime, exposureTimeMin, exposureTimeMax, x=> x._exposureTime.Value, true, true);
            }
        }

        /// <summary>
        /// Same gate for frame rate.
        /// </summary>
        private async Task GetFrameRateBoundaries()
        {
            if (ViewExecutorModule.IsFrameRateAllowed())
            {
                var frameRateMin = await ViewExecutorModule.GetFrameRateMin();
                var frameRateMax = await ViewExecutorModule.GetFrameRateMax();
                Rules.AddRange(nameof(FrameRateText), Localization.CameraProperties_Validation_FrameRate, frameRateMin, frameRateMax, x=> x._frameRate.Value, true, true);

            }
        }

        /// <summary>
        /// Copies the executor's model into the view. A null model is ignored. Each value is
        /// compared before assignment because many setters call the executor on every assignment,
        /// and the numeric setters push to the device whenever they change. Numeric values are
        /// compared with a 0.0001 tolerance and reassigned as current-culture strings, so they get
        /// the same rounding and clamping as typed input.
        /// </summary>
        public override void OnViewExecutorChange(CameraPropertiesWidgetModel model)
        {
            if (model == null)
            {
                return;
            }

            // The permission flags come first, and their setters only notify.
            if (IsBinningAllowed != model.IsBinningAllowed)
            {
                IsBinningAllowed = model.IsBinningAllowed;
            }

            if (IsSubSamplingAllowed != model.IsSubSamplingAllowed)
            {
                IsSubSamplingAllowed = model.IsSubSamplingAllowed;
            }

            // Applied before any value, so device pushes triggered further down carry the model's
            // real-time setting.
            if (IsRealTimeInputEnabled != model.IsRealTimeInputEnabled)
            {
                IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
            }

            if (IsExposureTimeAllowed != model.IsExposureTimeAllowed)
            {
                IsExposureTimeAllowed = model.IsExposureTimeAllowed;
            }

            if (IsFrameRateAllowed != model.IsFrameRateAllowed)
            {
                IsFrameRateAllowed = model.IsFrameRateAllowed;
            }

            if (IsGainAllowed != model.IsGainAllowed)
            {
                IsGainAllowed = model.IsGainAllowed;
            }

            if (IsGammaAllowed != model.IsGammaAllowed)
            {
                IsGammaAllowed = model.IsGammaAllowed;
            }

            if (IsMirroringAllowed != model.IsMirroringAllowed)
            {
                IsMirroringAllowed = model.IsMirroringAllowed;
            }

            // The value is compared through its field, while the limits below are compared through
            // their properties using DoubleEquals.
            if (!LorsaLixConstants.FloatEquals(_exposureTime.Value, model.ExposureTime, 0.0001))
            {
                ExposureTime = model.ExposureTime.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.DoubleEquals(ExposureTimeMin, model.ExposureTimeMin, 0.0001))
            {
                ExposureTimeMin = model.ExposureTimeMin;
            }

            if (!LorsaLixConstants.DoubleEquals(ExposureTimeMax, model.ExposureTimeMax, 0.0001))
            {
                ExposureTimeMax = model.ExposureTimeMax;
            }

            // Frame-rate limits are copied before the frame rate itself.
            if (!LorsaLixConstants.FloatEquals(FrameRateMin, model.FrameRateMin, 0.0001))
            {
                FrameRateMin = model.FrameRateMin;
            }

            if (!LorsaLixConstants.FloatEquals(FrameRateMax, model.FrameRateMax, 0.0001))
            {
                FrameRateMax = model.FrameRateMax;
            }

            if (!LorsaLixConstants.FloatEquals(_frameRate.Value, model.FrameRate, 0.0001))
            {
                FrameRate = model.FrameRate.ToString(CultureInfo.CurrentCulture);
            }

            // List != compares references, so a new list instance with the same items still
            // replaces the old one and raises a change.
            if (AutoExposureOptions != model.AutoExposureOptions)
            {
                AutoExposureOptions = model.AutoExposureOptions;
            }

            if (WhiteBalanceOptions != model.WhiteBalanceOptions)
            {
                WhiteBalanceOptions = model.WhiteBalanceOptions;
            }

            if (IsWhiteBalanceAllowed != model.IsWhiteBallanceAllowed)
            {
                IsWhiteBalanceAllowed = model.IsWhiteBallanceAllowed;
            }
            if (BinningOptions != model.BinningOptions)
            {
                BinningOptions = model.BinningOptions;
            }

            if (AutoGainOptions != model.AutoExposureOptions)
            {
                AutoGainOptions = model.AutoExposureOptions;
            }

            // Selections are copied after their option lists, and each assignment writes to state
            // and device through its setter.
            if (SelectedAutoExposureOption != model.SelectedAutoExposureOption)
            {
                SelectedAutoExposureOption = model.SelectedAutoExposureOption;
            }

            if (SelectedWhiteBalanceOption != model.SelectedWhiteBalanceOption)
            {
                SelectedWhiteBalanceOption = model.SelectedWhiteBalanceOption;
            }

            if (SelectedHorizontalBinningOption != model.SelectedHorizontalBinningOption)
            {
                SelectedHorizontalBinningOption = model.SelectedHorizontalBinningOption;
            }

            if (SelectedVerticalBinningOption != model.SelectedVerticalBinningOption)
            {
                SelectedVerticalBinningOption = model.SelectedVerticalBinningOption;
            }

            // Compared first because this setter and both mirror setters call the executor on
            // every assignment.
            if (IsFrameRateEnabled != model.IsFrameRateEnabled)
            {
                IsFrameRateEnabled = model.IsFrameRateEnabled;
            }

            if (IsMirrorAroundX != model.IsMirrorAroundX)
            {
                IsMirrorAroundX = model.IsMirrorAroundX;
            }

            if (IsMirrorAroundY != model.IsMirrorAroundY)
            {
                IsMirrorAroundY = model.IsMirrorAroundY;
            }

            // Gain limits are copied before the gain value, which then goes through the Gain
            // setter.
            if (!LorsaLixConstants.FloatEquals(GainMin, model.GainMin, 0.0001))
            {
                GainMin = model.GainMin;
            }

            if (!LorsaLixConstants.FloatEquals(GainMax, model.GainMax, 0.0001))
            {
                GainMax = model.GainMax;
            }

            if (!LorsaLixConstants.FloatEquals(_gain.Value, model.Gain, 0.0001))
            {
                Gain = model.Gain.ToString(CultureInfo.CurrentCulture);
            }

            if (SelectedAutoGainOption != model.SelectedAutoGainOption)
            {
                SelectedAutoGainOption = model.SelectedAutoGainOption;
            }

            if (!LorsaLixConstants.FloatEquals(GammaMin, model.GammaMin, 0.0001))
            {
                GammaMin = model.GammaMin;
            }

            if (!LorsaLixConstants.FloatEquals(GammaMax, model.GammaMax, 0.0001))
            {
                GammaMax = model.GammaMax;
            }

            if (!LorsaLixConstants.FloatEquals(_gamma.Value, model.Gamma, 0.0001))
            {
                Gamma = model.Gamma.ToString(CultureInfo.CurrentCulture);
            }

            // From here on, each binning and sub-sampling value passes through its rounding
            // setter, so a fractional model value is stored as a whole number.
            if (!LorsaLixConstants.FloatEquals(HorizontalBinningMin, model.HorizontalBinningMin, 0.0001))
            {
                HorizontalBinningMin = model.HorizontalBinningMin;
            }

            if (!LorsaLixConstants.FloatEquals(HorizontalBinningMax, model.HorizontalBinningMax, 0.0001))
            {
                HorizontalBinningMax = model.HorizontalBinningMax;
            }

            if (!LorsaLixConstants.FloatEquals(_horizontalBinning.Value, model.HorizontalBinning, 0.0001))
            {
                HorizontalBinning = model.HorizontalBinning.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(VerticalBinningMin, model.VerticalBinningMin, 0.0001))
            {
                VerticalBinningMin = model.VerticalBinningMin;
            }

            if (!LorsaLixConstants.FloatEquals(VerticalBinningMax, model.VerticalBinningMax, 0.0001))
            {
                VerticalBinningMax = model.VerticalBinningMax;
            }

            if (!LorsaLixConstants.FloatEquals(_verticalBinning.Value, model.VerticalBinning, 0.0001))
            {
                VerticalBinning = model.VerticalBinning.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(HorizontalSubSamplingMin, model.HorizontalSubSamplingMin, 0.0001))
            {
                HorizontalSubSamplingMin = model.HorizontalSubSamplingMin;
            }

            if (!LorsaLixConstants.FloatEquals(HorizontalSubSamplingMax, model.HorizontalSubSamplingMax, 0.0001))
            {
                HorizontalSubSamplingMax = model.HorizontalSubSamplingMax;
            }

            if (!LorsaLixConstants.FloatEquals(_horizontalSubSampling.Value, model.HorizontalSubSampling, 0.0001))
            {
                HorizontalSubSampling = model.HorizontalSubSampling.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(VerticalSubSamplingMin, model.VerticalSubSamplingMin, 0.0001))
            {
                VerticalSubSamplingMin = model.VerticalSubSamplingMin;
            }

            if (!LorsaLixConstants.FloatEquals(VerticalSubSamplingMax, model.VerticalSubSamplingMax, 0.0001))
            {
                VerticalSubSamplingMax = model.VerticalSubSamplingMax;
            }

            if (!LorsaLixConstants.FloatEquals(_verticalSubSampling.Value, model.VerticalSubSampling, 0.0001))
            {
                VerticalSubSampling = model.VerticalSubSampling.ToString(CultureInfo.CurrentCulture);
            }

            // WidthMin only notifies and does not feed into any of the clamps.
            if (!LorsaLixConstants.FloatEquals(WidthMin, model.WidthMin, 0.0001))
            {
                WidthMin = model.WidthMin;
            }

            // The maximum AoI width is applied before Width, and Width before OffsetX unless the
            // offset shrinks. Each clamp in those setters reads the limits updated just before it.
            if (!LorsaLixConstants.FloatEquals(MaxWidthOfAoI, model.MaxWidthOfAoI, 0.0001))
            {
                // For example, if the maximum grows from 1280 to 1920 while the model asks for
                // width 1600, applying the maximum first gives WidthMax 1920.0001 and width 1600
                // is kept. Applied after the width, it would leave the width clamped to 1280.
                MaxWidthOfAoI = model.MaxWidthOfAoI;
            }

            // A shrinking offset is applied first, so the width is capped against the new offset.
            if (model.OffsetX < _offsetX.Value - 0.0001f)
            {
                // With a 1920 maximum, width 1000 and offset 800, take a model of width 1600 and
                // offset 0. Setting offset 0 first makes WidthMax 1920.0001, so 1600 is kept.
                // Setting the width first would cap it at 1120.
                OffsetX = model.OffsetX.ToString(CultureInfo.CurrentCulture);
            }

            // Compares against the model after any early offset change, so a width that was just
            // made to fit is assigned only if it still differs.
            if (!LorsaLixConstants.FloatEquals(_width.Value, model.Width, 0.0001))
            {
                Width = model.Width.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(OffsetXMin, model.OffsetXMin, 0.0001))
            {
                OffsetXMin = model.OffsetXMin;
            }

            // Handles an offset that grows or stays put. For example, with width 1600 going to 800
            // and offset 0 going to 1000, the width is applied first, so OffsetXMax is 1120.0001
            // and 1000 is kept. Applied before the width, the offset would be capped to 320.
            if (!LorsaLixConstants.FloatEquals(_offsetX.Value, model.OffsetX, 0.0001))
            {
                OffsetX = model.OffsetX.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(HeightMin, model.HeightMin, 0.0001))
            {
                HeightMin = model.HeightMin;
            }

            // The maximum AoI height is applied before Height, and Height before OffsetY unless the
            // offset shrinks, for the same clamping reason as width and offset X.
            if (!LorsaLixConstants.FloatEquals(MaxHeightOfAoI, model.MaxHeightOfAoI, 0.0001))
            {
                // Same ordering as MaxWidthOfAoI, so the new height is clamped against the new
                // maximum.
                MaxHeightOfAoI = model.MaxHeightOfAoI;
            }

            // A shrinking offset is applied first, so the height is capped against the new offset.
            if (model.OffsetY < _offsetY.Value - 0.0001f)
            {
                // Same early shrink as offset X: with a 1024 maximum, height 500 and offset 500, a
                // model of height 900 and offset 0 keeps 900 only because the offset drops first.
                OffsetY = model.OffsetY.ToString(CultureInfo.CurrentCulture);
            }

            if (!LorsaLixConstants.FloatEquals(_height.Value, model.Height, 0.0001))
            {
                // Routed through the Height setter, so it is snapped to a multiple of 4 and capped
                // by HeightMax.
                Height = model.Height.ToString(CultureInfo.CurrentCulture);
            }
            if (!LorsaLixConstants.FloatEquals(OffsetYMin, model.OffsetYMin, 0.0001))
            {
                OffsetYMin = model.OffsetYMin;
            }

            // A growing offset Y lands last, after the height has settled, so its cap reads the
            // final height.
            if (!LorsaLixConstants.FloatEquals(_offsetY.Value, model.OffsetY, 0.0001))
            {
                OffsetY = model.OffsetY.ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Plain notifying flags copied from the model in OnViewExecutorChange and never written to
        /// the executor.
        /// </summary>
        public bool IsMirroringAllowed
        {
            get => _isMirroringAllowed;
            set => SetProperty(ref _isMirroringAllowed, value);
        }

        public bool IsGammaAllowed
        {
            get => _isGammaAllowed;
            set => SetProperty(ref _isGammaAllowed, value);
        }

        public bool IsGainAllowed
        {
            get => _isGainAllowed;
            set => SetProperty(ref _isGainAllowed, value);
        }

        public bool IsFrameRateAllowed
        {
            get => _isFrameRateAllowed;
            set => SetProperty(ref _isFrameRateAllowed, value);
        }

        public bool IsExposureTimeAllowed
        {
            get => _isExposureTimeAllowed;
            set => SetProperty(ref _isExposureTimeAllowed, value);
        }

        /// <summary>
        /// Set from the model only. GetSubSamplingBoundaries queries the executor separately and
        /// does not read this flag.
        /// </summary>
        public bool IsSubSamplingAllowed
        {
            get => _isSubSamplingAllowed;
            set => SetProperty(ref _isSubSamplingAllowed, value);
        }
    }
}
