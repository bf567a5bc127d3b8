/*
 * Supplies display-ready strings and flags for the image currently selected in the gallery.
 * InfoModel signals each selection change, and FillImageInfoProperties then rebuilds every
 * property from the gallery manager's current model, not from the event's parameters. The
 * emptiness flags are set first because the formatters and the panel visibility check read them.
 * Each setter skips equal values, so bindings are notified only of real changes. Until the first
 * selection event arrives, the text properties stay null.
 */
using System;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Info.Models;
using Common.Core.Interfaces;
using Common.Histogram.ViewModels;
using Common.MVVM;
using Common.Localizer.Helpers;
using Common.Plugin;
using Sydalin.DAM.Core.Managers;


namespace Sydalin.DAM.Info.ViewModels
{
    public class InfoViewModel : ObservableItem
    {
        /// <summary>
        /// Shutter speeds at or below this many seconds are shown as a reciprocal fraction, longer
        /// ones as a decimal.
        /// </summary>
        private const double FractionShutterSpeedLimit = 0.25;
        /// <summary>
        /// Divisor for both steps from bytes to KB and from KB to MB.
        /// </summary>
        private const int UnitsMultiplier = 1024;

        private readonly IRenderManager _renderManager;
        private readonly GalleryManager _galleryManager;

        private HistogramViewModel _histogramViewModel;
        private InfoModel _infoModel;
        private bool _layersIsVisible;
        private bool _histogramIsVisible;
        private string _cameraModel;
        private string _lensPrettyName;
        private string _ISO;
        private string _aperture;
        private string _exposureValue;
        private string _focalLength;
        private string _shutterSpeed;
        private int _lightSource;
        private int _meteringMode;
        private LightSourceIconTypeEnum _lightSourceIconType;
        private bool _exivPanelIsVisible;
        private bool _ISOIsEmpty;
        private bool _apertureIsEmpty;
        private bool _exposureValueIsEmpty;
        private bool _focalLengthIsEmpty;
        private bool _shutterSpeedIsEmpty;
        private string _fileName;
        private string _fileDate;
        private string _fileDimensions;
        private string _fileSize;



        /// <summary>
        /// Starts true because the constructor writes the field directly, which raises no
        /// notification.
        /// </summary>
        public bool HistogramIsVisible
        {
            get =>
                _histogramIsVisible;
            set
            {
                if (_histogramIsVisible == value) return;
                _histogramIsVisible = value;
                RaisePropertyChanged("HistogramIsVisible");
                return;
            }
        }

        public bool LayersIsVisible
        {
            get =>
                _layersIsVisible;
            set
            {
                if (_layersIsVisible == value) return;
                _layersIsVisible = value;
                RaisePropertyChanged("LayersIsVisible");
                return;
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises a notification even when the same instance is
        /// assigned again.
        /// </summary>
        public HistogramViewModel HistogramViewModel
        {
            get =>
                _histogramViewModel;
            set
            {
                _histogramViewModel = value;
                RaisePropertyChanged("HistogramViewModel");
                return;
            }
        }

        /// <summary>
        /// Read anew on every access, so values built in one pass could come from different models
        /// if the gallery selection changed mid-pass.
        /// </summary>
        public IDAMImageModel SelectedImage => _galleryManager.CurrentSelectedModel;

        public LightSourceIconTypeEnum LightSourceIconType
        {
            get => _lightSourceIconType;
            private set
            {
                if (_lightSourceIconType == value) return;
                _lightSourceIconType = value;
                RaisePropertyChanged("LightSourceIconType");
                return;
            }
        }

        public string FileName
        {
            get =>
                _fileName;
            private set
            {
                if (_fileName == value) return;
                _fileName = value;
                RaisePropertyChanged("FileName");
                return;
            }
        }

        public string FileDate
        {
            get =>
                _fileDate;
            private set
            {
                if (_fileDate == value) return;
                _fileDate = value;
                RaisePropertyChanged("FileDate");
                return;
            }
        }

        public string FileDimensions
        {
            get =>
                _fileDimensions;
            private set
            {
                if (_fileDimensions == value) return;
                _fileDimensions = value;
                RaisePropertyChanged("FileDimensions");
                return;
            }
        }

        public string FileSize
        {
            get =>
                _fileSize;
            private set
            {
                if (_fileSize == value) return;
                _fileSize = value;
                RaisePropertyChanged("FileSize");
                return;
            }
        }

        public string CameraModel
        {
            get =>
                _cameraModel;
            private set
            {
                if (_cameraModel == value) return;
                _cameraModel = value;
                RaisePropertyChanged("CameraModel");
                return;
            }
        }

        public string LensPrettyName
        {
            get =>
                _lensPrettyName;
            private set
            {
                if (_lensPrettyName == value) return;
                _lensPrettyName = value;
                RaisePropertyChanged("LensPrettyName");
                return;
            }
        }

        public string ISO
        {
            get =>
                _ISO;
            private set
            {
                if (_ISO == value) return;
                _ISO = value;
                RaisePropertyChanged("ISO");
                return;
            }
        }

        public string Aperture
        {
            get =>
                _aperture;
            private set
            {
                if (_aperture == value) return;
                _aperture = value;
                RaisePropertyChanged("Aperture");
                return;
            }
        }
        public string ExposureValue
        {
            get =>
                _exposureValue;
            private set
            {
                if (_exposureValue == value) return;
                _exposureValue = value;
                RaisePropertyChanged("ExposureValue");
                return;
            }
        }

        public string FocalLength
        {
            get =>
                _focalLength;
            private set
            {
                if (_focalLength == value) return;
                _focalLength = value;
                RaisePropertyChanged("FocalLength");
                return;
            }
        }

        public string ShutterSpeed
        {
            get =>
                _shutterSpeed;
            private set
            {
                if (_shutterSpeed == value) return;
                _shutterSpeed = value;
                RaisePropertyChanged("ShutterSpeed");
                return;
            }
        }

        public int LightSource
        {
            get =>
                _lightSource;
            private set
            {
                if (_lightSource == value) return;
                _lightSource = value;
                RaisePropertyChanged("LightSource");
                return;
            }
        }

        public int MeteringMode
        {
            get =>
                _meteringMode;
            private set
            {
                if (_meteringMode == value) return;
                _meteringMode = value;
                RaisePropertyChanged("MeteringMode");
                return;
            }
        }

        public bool ExivPanelIsVisible
        {
            get =>
                _exivPanelIsVisible;
            set
            {
                if (_exivPanelIsVisible == value) return;
                _exivPanelIsVisible = value;
                RaisePropertyChanged("ExivPanelIsVisible");
                return;
            }
        }

        public bool ISOIsEmpty
        {
            get =>
                _ISOIsEmpty;
            set
            {
                if (_ISOIsEmpty == value) return;
                _ISOIsEmpty = value;
                RaisePropertyChanged("ISOIsEmpty");
                return;
            }
        }

        public bool ApertureIsEmpty
        {
            get =>
                _apertureIsEmpty;
            set
            {
                if (_apertureIsEmpty == value) return;
                _apertureIsEmpty = value;
                RaisePropertyChanged("ApertureIsEmpty");
                return;
            }
        }

        public bool ExposureValueIsEmpty
        {
            get =>
                _exposureValueIsEmpty;
            set
            {
                if (_exposureValueIsEmpty == value) return;
                _exposureValueIsEmpty = value;
                RaisePropertyChanged("ExposureValueIsEmpty");
                return;
            }
        }

        public bool FocalLengthIsEmpty
        {
            get =>
                _focalLengthIsEmpty;
            set
            {
                if (_focalLengthIsEmpty == value) return;
                _focalLengthIsEmpty = value;
                RaisePropertyChanged("FocalLengthIsEmpty");
                return;
            }
        }

        public bool ShutterSpeedIsEmpty
        {
            get =>
                _shutterSpeedIsEmpty;
            set
            {
                if (_shutterSpeedIsEmpty == value) return;
                _shutterSpeedIsEmpty = value;
                RaisePropertyChanged("ShutterSpeedIsEmpty");
                return;
            }
        }

        /// <summary>
        /// Both managers are kept: the render manager feeds the histogram, and the gallery manager
        /// supplies SelectedImage.
        /// </summary>
        public InfoViewModel(IRenderManager renderManager, GalleryManager galleryManager)
        {
            _histogramIsVisible = true;

            _renderManager = renderManager;
            _galleryManager = galleryManager;

            Init(_renderManager);
        }

        /// <summary>
        /// The InfoModel built here subscribes to the selection event itself, so this view model
        /// starts updating as soon as it is constructed.
        /// </summary>
        private void Init(IRenderManager renderManager)
        {
            _infoModel = new InfoModel();
            HistogramViewModel = new HistogramViewModel(renderManager);
            _infoModel.CurrentImageChanged += OnCurrentImageChanged;
        }

        private void OnCurrentImageChanged()
        {
            FillImageInfoProperties();
        }

        /// <summary>
        /// Order matters: the flags must exist before the formatters run, and CameraModel and
        /// LensPrettyName must be set before GetExivPanelIsVisible reads them.
        /// </summary>
        private void FillImageInfoProperties()
        {
            SetIsAttributesEmpty();

            // In plugin mode the displayed name comes from the plugin manager rather than from the
            // selected model.
            if (PluginManager.Instance.IsPluginMode)
            {
                FileName = PluginManager.Instance.OriginalImageName;
            }
            else
            {
                FileName = SelectedImage?.GetFileName();
            }

            // Null when no image is selected; the format gives text such as "05 Mar 2021,
            // 14:07:09" in the current culture's month names.
            FileDate = SelectedImage?.ImageAttributesModel.GetImageDateTime("dd MMM yyyy, HH:mm:ss");
            // With no image this shows "0 x 0px" rather than being left blank.
            FileDimensions = $"{SelectedImage?.Width ?? 0} x {SelectedImage?.Height ?? 0}px";
            FileSize = GetFileSizeAsString();
            CameraModel = SelectedImage?.ImageAttributesModel.CameraModel;
            LensPrettyName = SelectedImage?.ImageAttributesModel.LensPrettyName;
            ISO = GetISOAsString();
            Aperture = GetApertureAsString();
            ExposureValue = GetExposureValueAsString();
            FocalLength = GetFocalLengthAsString();
            ShutterSpeed = GetShutterSpeedAsString();
            // Zero and LightSourceIconTypeEnum.None stand in for a missing image.
            LightSource = SelectedImage?.ImageAttributesModel.LightSource ?? 0;
            MeteringMode = SelectedImage?.ImageAttributesModel.MeteringMode ?? 0;
            LightSourceIconType = SelectedImage?.ImageAttributesModel.LightSourceIconType ?? LightSourceIconTypeEnum.None;
            ExivPanelIsVisible = GetExivPanelIsVisible();
        }

        /// <summary>
        /// A lifted comparison with null gives false, so the test is "not above zero": with no
        /// selected image every flag is true ("empty") and the formatters print "-".
        /// </summary>
        private void SetIsAttributesEmpty()
        {
            // Zero and negative values both count as empty, so a negative exposure value is shown
            // as "-".
            ISOIsEmpty = !(SelectedImage?.ImageAttributesModel.ISO > 0);
            ApertureIsEmpty = !(SelectedImage?.ImageAttributesModel.Aperture > 0);
            ExposureValueIsEmpty = !(SelectedImage?.ImageAttributesModel.ExposureValue > 0);
            FocalLengthIsEmpty = !(SelectedImage?.ImageAttributesModel.FocalLength > 0);
            ShutterSpeedIsEmpty = !(SelectedImage?.ImageAttributesModel.ShutterSpeed > 0);
        }

        /// <summary>
        /// The panel is hidden only when the camera and lens names are both null or empty and all
        /// five numeric fields are flagged empty.
        /// </summary>
        private bool GetExivPanelIsVisible()
        {
            return !string.IsNullOrEmpty(CameraModel) || !string.IsNullOrEmpty(LensPrettyName) || !ISOIsEmpty || !ShutterSpeedIsEmpty ||
                   !ExposureValueIsEmpty || !FocalLengthIsEmpty || !ApertureIsEmpty;
        }

        private string GetISOAsString()
        {
            if (ISOIsEmpty)
            {
                return "-";
            }

            // The null fallback is only a guard, since a non-empty flag implies that a model
            // existed when the flags were set.
            return $"ISO {SelectedImage?.ImageAttributesModel.ISO ?? 0}";
        }

        private string GetApertureAsString()
        {
            if (ApertureIsEmpty)
            {
                return "-";
            }

            return $"f/{SelectedImage?.ImageAttributesModel.Aperture ?? 0}";
        }

        private string GetExposureValueAsString()
        {
            if (ExposureValueIsEmpty)
            {
                return "-";
            }

            // Rounded to one decimal place, so 0.333 becomes "0.3 ev".
            return $"{Math.Round(SelectedImage?.ImageAttributesModel.ExposureValue ?? 0, 1)} ev";
        }

        private string GetFocalLengthAsString()
        {
            if (FocalLengthIsEmpty)
            {
                return "-";
            }

            return $"{SelectedImage?.ImageAttributesModel.FocalLength ?? 0}mm";
        }

        private string GetShutterSpeedAsString()
        {
            if (ShutterSpeedIsEmpty)
            {
                return "-";
            }

            return GetShutterSpeedAsString(SelectedImage?.ImageAttributesModel.ShutterSpeed ?? 0);
        }

        private string GetShutterSpeedAsString(float shutterSpeed)
        {
            string shutterSpeedAsString;

            // Worked values: 0.004 gives 1/0.004 = 250, shown as "1/250"; 0.25 is still at the
            // limit and gives "1/4".
            if (shutterSpeed <= FractionShutterSpeedLimit)
            {
                var fraction = 1 / shutterSpeed;
                shutterSpeedAsString = $"1/{Math.Round(fraction, 0)}";
            }
            else
            {
                // Between the limit and one second the value has no unit, so 0.5 shows as "0.5".
                // The decimal separator follows the current culture.
                shutterSpeedAsString = Math.Round(shutterSpeed, 1).ToString();

                // From one second upward the translated word for "sec" is appended, so 2 shows as
                // "2" followed by that word.
                if (shutterSpeed >= 1)
                {
                    shutterSpeedAsString += $" {TranslatorExtension.Translate("sec")}";
                }
            }

            return shutterSpeedAsString;
        }

        /// <summary>
        /// Sizes up to 1024 KB are shown in whole KB, and larger sizes in MB with one decimal
        /// place.
        /// </summary>
        private string GetFileSizeAsString()
        {
            string fileSizeAsString;

            var fileSize = SelectedImage?.Size ?? 0;
            // Despite its name, this holds the size in kilobytes, for example 3,145,728 bytes /
            // 1024 = 3072.
            var bytes = 1.0 * fileSize / UnitsMultiplier;

            // 3072 KB exceeds the limit and becomes "3 MB". Exactly 1,048,576 bytes gives 1024 KB,
            // which is not above the limit, so it shows as "1024 KB".
            if (bytes > UnitsMultiplier)
            {
                fileSizeAsString = $"{Math.Round(bytes / UnitsMultiplier, 1)} MB";
            }
            else
            {
                // With no image the size is 0, so this shows "0 KB".
                fileSizeAsString = $"{Math.Round(bytes, 0)} KB";
            }

            return fileSizeAsString;
        }
    }
}
