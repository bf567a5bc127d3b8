/*
 * Holds the zoom menu's items and the current scale, and passes the toolbar's zoom commands on as
 * events. The list starts as the fixed scales. SetFitToScreenValue rebuilds it with the fit scale
 * merged in. ZoomScaleChanged, called as the shown scale changes, updates the selection and the
 * percentage text. Applying a chosen scale is enabled only after a positive fit scale has been
 * set, while stepping in and out asks the optional predicates.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Common.MVVM;
using Common.UI.Interfaces;

namespace Common.UI.ViewModels
{
    /// <summary>
    /// The image zoom menu: fixed scales (1.0 = 100%) plus the current fit-to-screen scale. The
    /// render side reports the current scale back through ZoomScaleChanged.
    /// </summary>
    public class ZoomMenuValuesViewModel : ObservableItem, IZoomMenuViewModel
    {
        /// <summary>
        /// Ascending, so the list reads smallest first.
        /// </summary>
        private static readonly double[] FixedScales = { 0.25, 0.5, 0.75, 1, 1.5, 2, 3, 4 };

        private ObservableCollection<double> _zoomMenuItemsList;
        private double _zoomMenuItemSelected;
        private string _zoomValueStr;
        /// <summary>
        /// Zero until SetFitToScreenValue is called, which keeps ZoomCommandCanExecute false.
        /// </summary>
        private double _fitToScreenValue;

        public ZoomMenuValuesViewModel()
        {
            ZoomMenuItemsList = new ObservableCollection<double>(FixedScales);
        }

        public event Action<double> Zoom;

        public event Action ZoomIn;

        public event Action ZoomOut;

        /// <summary>
        /// Asked by the step commands; unset means the step is always allowed.
        /// </summary>
        public Func<bool> IsCanZoomIn { get; set; }

        public Func<bool> IsCanZoomOut { get; set; }

        public ObservableCollection<double> ZoomMenuItemsList
        {
            get => _zoomMenuItemsList;
            set
            {
                if (_zoomMenuItemsList != value)
                {
                    _zoomMenuItemsList = value;
                    RaisePropertyChanged(nameof(ZoomMenuItemsList));
                }
            }
        }

        public double ZoomMenuItemSelected
        {
            get => _zoomMenuItemSelected;
            set
            {
                // The exact double comparison means two scales that differ only in rounding still
                // raise a change.
                if (_zoomMenuItemSelected != value)
                {
                    _zoomMenuItemSelected = value;
                    RaisePropertyChanged(nameof(ZoomMenuItemSelected));
                }
            }
        }

        /// <summary>
        /// The current scale as the toolbar shows it, e.g. "50%".
        /// </summary>
        public string ZoomValueStr
        {
            get => _zoomValueStr;
            set
            {
                if (_zoomValueStr != value)
                {
                    _zoomValueStr = value;
                    RaisePropertyChanged(nameof(ZoomValueStr));
                }
            }
        }

        /// <summary>
        /// Puts the fit-to-screen scale into the menu in its place among the fixed scales.
        /// </summary>
        public void SetFitToScreenValue(double value)
        {
            _fitToScreenValue = value;
            // For 0.3 the list becomes 0.25, 0.3, 0.5 and so on. For 1, Distinct drops the
            // duplicate of the fixed 1. For zero or below, nothing is added, and since the field
            // still takes that value, the zoom command stays disabled.
            var scales = FixedScales.Concat(value > 0 ? new[] { value } : new double[0]).Distinct().OrderBy(x => x);
            // Replacing the whole collection raises one property change instead of per-item
            // collection events.
            ZoomMenuItemsList = new ObservableCollection<double>(scales);
        }

        public void ZoomScaleChanged(double value)
        {
            // The reported scale need not be one of the menu items.
            ZoomMenuItemSelected = value;
            ZoomValueStr = FormatScale(value);
        }

        public void ZoomCommandExecute()
        {
            // Skips invoking before any positive scale has been selected or reported.
            if (ZoomMenuItemSelected > 0)
            {
                Zoom?.Invoke(ZoomMenuItemSelected);
            }
        }

        public void ZoomInCommandExecute()
        {
            ZoomIn?.Invoke();
        }

        public void ZoomOutCommandExecute()
        {
            ZoomOut?.Invoke();
        }

        public bool ZoomCommandCanExecute() => _fitToScreenValue > 0;

        /// <summary>
        /// When no predicate is set, the step counts as allowed.
        /// </summary>
        public bool ZoomInCommandCanExecute() => IsCanZoomIn?.Invoke() ?? true;

        public bool ZoomOutCommandCanExecute() => IsCanZoomOut?.Invoke() ?? true;

        /// <summary>
        /// 0.333 gives "33%". Math.Round rounds halves to even, so 0.125 gives "12%". Invariant
        /// culture keeps the text free of culture-specific separators.
        /// </summary>
        private static string FormatScale(double value) =>
            Math.Round(value * 100).ToString(CultureInfo.InvariantCulture) + "%";
    }
}
