/*
 * Shows a set of tone curves over a histogram in a fixed 240 by 240 display. Each incoming data
 * model becomes a CurveDataViewModel whose colour and histogram type follow its parameter name.
 * The histogram image depends on the selected curve and is refreshed both when the selection
 * changes and when the render manager raises HistogramImagesChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Sydalin.Filters.Models.Effects;

namespace Sydalin4.Filters.ViewModels
{
	public class CurvesViewModel : ObservableItem
	{
		#region Fields

		private readonly IRenderManager _renderManager;

		/// <summary>
		/// Line colours per channel; the RGB curve and any unknown parameter use the grey
		/// ColorWhite.
		/// </summary>
		private readonly Color ColorWhite = (Color)ColorConverter.ConvertFromString("#b3b3b3");
		private readonly Color ColorRed = (Color)ColorConverter.ConvertFromString("#d45144");
		private readonly Color ColorGreen = (Color)ColorConverter.ConvertFromString("#65bc67");
		private readonly Color ColorBlue = (Color)ColorConverter.ConvertFromString("#4775e1");

		private CurveDataViewModel _selectedCurve;
		private BitmapSource _histogramImage;

		private ObservableCollection<CurveDataViewModel> _curves;

		private const double CurvesDisplayWidth = 240d;
		private const double CurvesDisplayHeight = 240d;
		private const double CurveLineThickness = 0.5;

		#endregion //Fields

		#region Properties

		public CurveDataViewModel RGB { get; set; }
		public CurveDataViewModel Red { get; set; }
		public CurveDataViewModel Green { get; set; }
		public CurveDataViewModel Blue { get; set; }

		/// <summary>
		/// Clip outline of the curve area with corner radii of 6; a new geometry is built on each
		/// read.
		/// </summary>
		public RectangleGeometry Rect =>
			new RectangleGeometry(new Rect
			{
				X = 0,
				Y = 0,
				Width = DisplayWidth,
				Height = DisplayHeight
			}, 6, 6);

		public double DisplayWidth => CurvesDisplayWidth;
		public double DisplayHeight => CurvesDisplayHeight;
		/// <summary>
		/// The diagonal runs from bottom-left (0, 240) to top-right (240, 0), since y grows
		/// downward in WPF coordinates.
		/// </summary>
		public Point DiagonalStartPoint => new Point(0, DisplayHeight);
		public Point DiagonalEndPoint => new Point(DisplayWidth, 0);
		public double LineThickness => CurveLineThickness;

		public CurveDataViewModel SelectedCurve
		{
			get => _selectedCurve;
			set
			{
				// Null and the already selected curve are ignored, so the selection can't be
				// cleared and no redundant histogram lookup happens.
				if (_selectedCurve == value || value == null)
					return;

				_selectedCurve = value;
				// The histogram is fetched anew from the render manager so it matches the new
				// curve's type.
				SetHistogramImage(_renderManager.GetHistogramImages());
				RaisePropertyChanged(nameof(SelectedCurve));
			}
		}

		public ObservableCollection<CurveDataViewModel> Curves
		{
			get => _curves;
			set
			{
				_curves = value;
				RaisePropertyChanged(nameof(Curves));
			}
		}

		public BitmapSource HistogramImage
		{
			get => _histogramImage;
			set
			{
				if (_histogramImage != value)
				{
					_histogramImage = value;
					RaisePropertyChanged(nameof(HistogramImage));
				}
			}
		}

		#endregion //Properties

		#region .ctor

		public CurvesViewModel(IRenderManager renderManager, IEnumerable<OptionalDataModel<List<float>>> dataModels)
		{
			_renderManager = renderManager;

			// Uses the CurveDataViewModel method below as a method group, not the type's
			// constructor directly.
			var curves = dataModels.Select(CurveDataViewModel);
			Curves = new ObservableCollection<CurveDataViewModel>(curves);
			// An empty input leaves SelectedCurve null, since the setter ignores null; the
			// histogram is then cleared.
			SelectedCurve = Curves.FirstOrDefault();

			SetHistogramImage(renderManager.GetHistogramImages());

			renderManager.HistogramImagesChanged += OnHistogramImagesChanged;
		}

		#endregion //.ctor

		#region Methods

		private void OnHistogramImagesChanged(HistogramImages histogramImages)
		{
			SetHistogramImage(histogramImages);
		}

		private void SetHistogramImage(HistogramImages histogramImages)
		{
			// Without images or a selected curve, the shown histogram is cleared.
			if (histogramImages == null || SelectedCurve == null)
			{
				HistogramImage = null;
				return;
			}

			// No default branch: a type not listed here leaves the previous image in place.
			switch (SelectedCurve.HistogramType)
			{
				case HistogramEnum.HistogramTypeGray:
					HistogramImage = histogramImages.HistogramCurvesGray;
					break;
				case HistogramEnum.HistogramTypeRed:
					HistogramImage = histogramImages.HistogramCurvesRed;
					break;
				case HistogramEnum.HistogramTypeGreen:
					HistogramImage = histogramImages.HistogramCurvesGreen;
					break;
				case HistogramEnum.HistogramTypeBlue:
					HistogramImage = histogramImages.HistogramCurvesBlue;
					break;
				case HistogramEnum.HistogramTypeMix:
					HistogramImage = histogramImages.HistogramMix;
					break;
			}
		}

		private CurveDataViewModel CurveDataViewModel(OptionalDataModel<List<float>> x)
		{
			// Colour and histogram type both come from ParamName; for example, "R" gives the red
			// colour and HistogramTypeRed, while any unlisted name falls back to grey and
			// HistogramTypeGray.
			return new CurveDataViewModel(x, GetColor(x.ParamName), GetHistogramType(x.ParamName)
			, DisplayWidth, DisplayHeight, CurveLineThickness);
		}

		private Color GetColor(string paramName)
		{
			switch (paramName)
			{
				case "RGB":
					return ColorWhite;
				case "G":
					return ColorGreen;
				case "R":
					return ColorRed;
				case "B":
					return ColorBlue;
				default:
					return ColorWhite;
			}
			
		}

		private HistogramEnum GetHistogramType(string paramName)
		{
			switch (paramName)
			{
				case "RGB":
					return HistogramEnum.HistogramTypeGray;
				case "G":
					return HistogramEnum.HistogramTypeGreen;
				case "R":
					return HistogramEnum.HistogramTypeRed;
				case "B":
					return HistogramEnum.HistogramTypeBlue;
				default:
					return HistogramEnum.HistogramTypeGray;
			}

		}

		#endregion //Methods

	}
}
