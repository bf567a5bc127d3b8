/*
 * Holds the visibility flags for the export dialog's parameter sections. SetFormat sets the
 * quality, TIFF and resolution flags together from the chosen format. The colour-space, resize and
 * sharpen flags are read from application permissions each time they are asked for.
 */
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;

namespace Common.ExportDialog.ViewModels
{
    public class ParametersVisibilityViewModel : ObservableItem
    {
        private bool _isQualityVisible;
        private bool _isPropertiesForTiffFormatVisible;
        private bool _isResolutionVisible;
        private bool _isSingleImageParametersVisible;

        /// <summary>
        /// Each setter here raises change notification only when the value actually changes, so
        /// repeated SetFormat calls with the same format notify nothing.
        /// </summary>
        public bool IsQualityVisible
        {
            get { return _isQualityVisible; }
            set
            {
                if (_isQualityVisible != value)
                {
                    _isQualityVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsPropertiesForTiffFormatVisible
        {
            get { return _isPropertiesForTiffFormatVisible; }
            set
            {
                if (_isPropertiesForTiffFormatVisible != value)
                {
                    _isPropertiesForTiffFormatVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsResolutionVisible
        {
            get { return _isResolutionVisible; }
            set
            {
                if (_isResolutionVisible != value)
                {
                    _isResolutionVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Neither SetFormat nor SetValues touches this flag; it keeps whatever value was set from
        /// outside.
        /// </summary>
        public bool IsSingleImageParametersVisible
        {
            get { return _isSingleImageParametersVisible; }
            set
            {
                if (_isSingleImageParametersVisible != value)
                {
                    _isSingleImageParametersVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each of these three is computed on every read and raises no change notification of its
        /// own.
        /// </summary>
        public bool IsColorSpaceVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.ExportNotOnlysRGB);
        public bool IsResizeVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.ResizeOnExport);
        public bool IsSharpenVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.SharpenOnExport);

        /// <summary>
        /// JPEG and PDF show quality and resolution. TIFF shows its own properties and resolution.
        /// PNG and every other format hide all three.
        /// </summary>
        public void SetFormat(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.JPEG:
                case FileFormats.PDF:
                    SetValues(true, false, true);
                    break;
                case FileFormats.PNG:
                    SetValues(false, false, false);
                    break;
                case FileFormats.TIFF:
                    SetValues(false, true, true);
                    break;
                default:
                    SetValues(false, false, false);
                    break;
            }
        }

        /// <summary>
        /// Sets the three flags in this order, and each setter notifies on its own, so listeners
        /// can see a mix of old and new values between the assignments.
        /// </summary>
        public void SetValues(bool isQualityVisible, bool isPropertiesForTiffFormatVisible, bool isResolutionVisible)
        {
            IsQualityVisible = isQualityVisible;
            IsPropertiesForTiffFormatVisible = isPropertiesForTiffFormatVisible;
            IsResolutionVisible = isResolutionVisible;
        }
    }
}
