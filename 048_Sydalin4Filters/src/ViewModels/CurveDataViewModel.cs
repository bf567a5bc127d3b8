using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Filters.Helpers;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Prism.Commands;
using Sydalin.Filters.Models.Effects;

namespace Sydalin4.Filters.ViewModels
{
    /// <summary>
    /// One curve of the curves filter as its editor shows it: the knots (x, y from 0 to 1, kept in
    /// the filter as x, y pairs) and the spline through them. Pressing on the curve area adds a
    /// knot, dragging moves the knot held (the image previews it), letting go sets the curve on
    /// the document, a double click takes a knot away; the end knots stay.
    /// </summary>
    public class CurveDataViewModel : ObservableItem
    {
        private const int CurveElements = 255;
        private const double KnotHitDistance = 0.05;
        private const double MinKnotDistance = 0.01;

        private readonly OptionalDataModel<List<float>> _model;
        private readonly double _displayWidth;
        private readonly double _displayHeight;
        private List<Point> _knots;
        private int _selectedKnot = -1;
        private bool _isChanged;

        public CurveDataViewModel(OptionalDataModel<List<float>> model, Color color, HistogramEnum histogramType,
            double displayWidth, double displayHeight, double lineThickness)
        {
            _model = model;
            Color = color;
            HistogramType = histogramType;
            _displayWidth = displayWidth;
            _displayHeight = displayHeight;
            LineThickness = lineThickness;
            Knots = new ObservableCollection<Point>();
            ContainerMouseDownCommand = new DelegateCommand<object>(p => AddKnot((Point)p));
            ContainerMouseMoveCommand = new DelegateCommand<object>(p => MoveKnot((Point)p));
            KnotMouseDownCommand = new DelegateCommand<object>(p => SelectKnot((Point)p));
            KnotMouseUpCommand = new DelegateCommand<object>(p => CommitCurve());
            KnotMouseDoubleClickCommand = new DelegateCommand<object>(p => RemoveKnot((Point)p));
            _model.ValueChanged += LoadKnots;
            LoadKnots();
        }

        public string Name => _model.Name;

        public Color Color { get; }

        public HistogramEnum HistogramType { get; }

        public double LineThickness { get; }

        /// <summary>
        /// The knots in the editor's pixels (y grows downwards).
        /// </summary>
        public ObservableCollection<Point> Knots { get; }

        /// <summary>
        /// The curve in the editor's pixels.
        /// </summary>
        public PointCollection CurvePoints => new PointCollection(GetCurve().Select(ToDisplay));

        public DelegateCommand<object> ContainerMouseDownCommand { get; }

        public DelegateCommand<object> ContainerMouseMoveCommand { get; }

        public DelegateCommand<object> KnotMouseDownCommand { get; }

        public DelegateCommand<object> KnotMouseUpCommand { get; }

        public DelegateCommand<object> KnotMouseDoubleClickCommand { get; }

        /// <summary>
        /// The curve sampled at 256 points, x and y from 0 to 1.
        /// </summary>
        public List<Point> GetCurve()
        {
            return SplineHelper.CreatePreparedSplineCurve(_knots, CurveElements, 1);
        }

        private void AddKnot(Point position)
        {
            var nearest = FindKnot(position);
            if (nearest >= 0)
            {
                _selectedKnot = nearest;
                return;
            }

            var index = _knots.FindIndex(x => x.X > position.X);
            if (index <= 0)
            {
                _selectedKnot = -1;
                return;
            }

            _knots.Insert(index, position);
            _selectedKnot = index;
            _isChanged = true;
            UpdateDisplay();
        }

        private void SelectKnot(Point position)
        {
            _selectedKnot = FindKnot(position);
        }

        /// <summary>
        /// An end knot moves up and down only; the others stay between their neighbours.
        /// </summary>
        private void MoveKnot(Point position)
        {
            if (_selectedKnot < 0)
            {
                return;
            }

            var x = _knots[_selectedKnot].X;
            if (_selectedKnot > 0 && _selectedKnot < _knots.Count - 1)
            {
                x = Math.Max(_knots[_selectedKnot - 1].X + MinKnotDistance, Math.Min(_knots[_selectedKnot + 1].X - MinKnotDistance, position.X));
            }

            _knots[_selectedKnot] = new Point(x, Math.Max(0, Math.Min(1, position.Y)));
            _isChanged = true;
            UpdateDisplay();
            _model.PreviewUpdateValue(ToData(_knots));
        }

        private void RemoveKnot(Point position)
        {
            var index = FindKnot(position);
            if (index > 0 && index < _knots.Count - 1)
            {
                _knots.RemoveAt(index);
                _isChanged = true;
                UpdateDisplay();
            }

            _selectedKnot = -1;
            CommitCurve();
        }

        private void CommitCurve()
        {
            _selectedKnot = -1;
            if (!_isChanged)
            {
                return;
            }

            _isChanged = false;
            _model.UpdateValue(ToData(_knots));
        }

        private int FindKnot(Point position)
        {
            var distances = _knots.Select((knot, index) => (distance: (knot - position).Length, index)).OrderBy(x => x.distance).First();
            return distances.distance <= KnotHitDistance ? distances.index : -1;
        }

        /// <summary>
        /// No knots stored means the straight curve from (0, 0) to (1, 1).
        /// </summary>
        private void LoadKnots()
        {
            var data = _model.Value;
            _knots = new List<Point>();
            for (var i = 0; data != null && i + 1 < data.Count; i += 2)
            {
                _knots.Add(new Point(data[i], data[i + 1]));
            }

            if (_knots.Count < 2)
            {
                _knots = new List<Point> { new Point(0, 0), new Point(1, 1) };
            }

            _knots = _knots.OrderBy(x => x.X).ToList();
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            Knots.Clear();
            foreach (var knot in _knots)
            {
                Knots.Add(ToDisplay(knot));
            }

            RaisePropertyChanged(nameof(CurvePoints));
        }

        private Point ToDisplay(Point point)
        {
            return new Point(point.X * _displayWidth, (1 - point.Y) * _displayHeight);
        }

        private static List<float> ToData(IEnumerable<Point> knots)
        {
            return knots.SelectMany(x => new[] { (float)x.X, (float)x.Y }).ToList();
        }
    }
}
