/*
 * Keeps an exported image's width and height tied to the original aspect ratio across four resize
 * modes, and caps computed edges at MaxEdgeSize. SetResize picks the mode, sets which inputs are
 * visible and seeds the size. EdgeSize, Width and Height then recompute both dimensions through
 * CalculateSizeByWidth or CalculateSizeByHeight and raise SizeChanged. The parameterless
 * constructor, used for multi export, leaves the originals and the ratio at zero, so no
 * proportional size is calculated and the inputs just store values.
 */
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;
using System;
using System.Windows;

namespace Common.ExportDialog.ViewModels
{
    public class ResizeParametersViewModel : ObservableItem
    {
        /// <summary>
        /// The largest edge in pixels. Each size calculation caps one edge at this value, and
        /// CanExport rejects sizes with either edge above it.
        /// </summary>
        private const int MaxEdgeSize = 15000;

        private ResizeTypes _resizeType;

        private int _widthOriginal;
        private int _heightOriginal;

        private int _width;
        private int _height;
        private int _edgeSize;

        private bool _isEdgeSizeVisible;
        private bool _isWidthVisible;
        private bool _isHeightVisible;
        private bool _isMultiplyVisible;
        private bool _isSizeFixed;

        /// <summary>
        /// Original width divided by original height, fixed at construction. It is zero for multi
        /// export, which switches off all proportional recalculation.
        /// </summary>
        private readonly float _ratio;

        /// <summary>
        /// Invoked after every size recalculation caused by a change to Width, Height or EdgeSize.
        /// </summary>
        internal Action SizeChanged;

        public ResizeParametersViewModel()
        {
            IsMultiExport = true;
        }

        /// <summary>
        /// A 4000x3000 image gives a ratio of about 1.333, and every later size change keeps that
        /// ratio.
        /// </summary>
        public ResizeParametersViewModel(int width, int height)
        {
            IsMultiExport = false;
            _widthOriginal = width;
            _heightOriginal = height;

            _width = width;
            _height = height;

            _ratio = (float)width / height;
        }

        public bool IsMultiExport { get; }

        /// <summary>
        /// There is no equality check: every assignment recalculates the size, even for the same
        /// value, and it does so before EdgeSize itself is notified.
        /// </summary>
        public int EdgeSize
        {
            get { return _edgeSize; }
            set
            {
                _edgeSize = value;
                CalculateImageSize();
                RaisePropertyChanged();
            }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                // Non-positive or unchanged values are ignored. With a ratio, the height follows
                // the width: at 4000x3000, a width of 2000 gives a height of 1500. When the cap
                // applies, the stored width can differ from the value given.
                if (value > 0 && _width != value)
                {
                    if (_ratio > 0f)
                    {
                        Size size = CalculateSizeByWidth(value);
                        _width = Convert.ToInt32(size.Width);
                        _height = Convert.ToInt32(size.Height);
                    }
                    else
                    {
                        _width = value;
                    }

                    RaisePropertyChanged(nameof(Width));
                    RaisePropertyChanged(nameof(Height));

                    SizeChanged?.Invoke();
                }
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                // Mirrors Width: at 4000x3000, a height of 1500 gives a width of 2000. Without a
                // ratio, only the height changes.
                if (value > 0 && _height != value)
                {
                    if (_ratio > 0f)
                    {
                        Size size = CalculateSizeByHeight(value);
                        _width = Convert.ToInt32(size.Width);
                        _height = Convert.ToInt32(size.Height);
                    }
                    else
                    {
                        _height = value;
                    }

                    RaisePropertyChanged(nameof(Width));
                    RaisePropertyChanged(nameof(Height));

                    SizeChanged?.Invoke();
                }
            }
        }

        public bool IsSizeFixed
        {
            get { return _isSizeFixed; ; }
            set
            {
                if (_isSizeFixed != value)
                {
                    _isSizeFixed = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsMultiplyVisible
        {
            get { return _isMultiplyVisible; }
            set
            {
                if (_isMultiplyVisible != value)
                {
                    _isMultiplyVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsWidthVisible
        {
            get { return _isWidthVisible; }
            set
            {
                if (_isWidthVisible != value)
                {
                    _isWidthVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsHeightVisible
        {
            get { return _isHeightVisible; }
            set
            {
                if (_isHeightVisible != value)
                {
                    _isHeightVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsEdgeSizeVisible
        {
            get { return _isEdgeSizeVisible; }
            set
            {
                if (_isEdgeSizeVisible != value)
                {
                    _isEdgeSizeVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// _resizeType is stored first because the long- and short-edge setups set EdgeSize, which
        /// reads it in CalculateImageSize. A value outside the four cases only stores the type.
        /// </summary>
        public void SetResize(ResizeTypes resizeType)
        {
            _resizeType = resizeType;

            switch (_resizeType)
            {
                case ResizeTypes.ActualSize:
                    SetActualSize();
                    break;
                case ResizeTypes.LongEdge:
                    SetLongEdge();
                    break;
                case ResizeTypes.ShortEdge:
                    SetShortEdge();
                    break;
                case ResizeTypes.ExplicitDimensions:
                    SetDimensions();
                    break;
            }
        }

        /// <summary>
        /// Each calculation caps only the derived edge, so the edge that was typed in can still
        /// exceed 15000. For example, with ratio 0.5 a height of 20000 gives width 10000 and height
        /// 20000, and this returns false.
        /// </summary>
        public bool CanExport()
        {
            return !(Width > MaxEdgeSize || Height > MaxEdgeSize);
        }

        /// <summary>
        /// Width and then Height are set back to the originals. After the first assignment the
        /// second value is usually already equal and does nothing. For multi export both originals
        /// are zero, and the setters ignore them.
        /// </summary>
        private void SetActualSize()
        {
            IsSizeFixed = true;
            IsMultiplyVisible = !IsMultiExport;
            IsWidthVisible = !IsMultiExport;
            IsHeightVisible = !IsMultiExport;
            IsEdgeSizeVisible = false;

            Width = _widthOriginal;
            Height = _heightOriginal;
        }

        /// <summary>
        /// Seeds EdgeSize with the longer original edge. At 4000x3000 this is 4000, which
        /// CalculateImageSize applies to the width, restoring 4000x3000.
        /// </summary>
        private void SetLongEdge()
        {
            IsSizeFixed = false;
            IsMultiplyVisible = false;
            IsHeightVisible = false;
            IsWidthVisible = false;
            IsEdgeSizeVisible = true;

            EdgeSize = _widthOriginal > _heightOriginal ? _widthOriginal : _heightOriginal;
        }

        /// <summary>
        /// Seeds EdgeSize with the shorter edge. At 4000x3000 this is 3000, which is applied to the
        /// height.
        /// </summary>
        private void SetShortEdge()
        {
            IsSizeFixed = false;
            IsMultiplyVisible = false;
            IsHeightVisible = false;
            IsWidthVisible = false;
            IsEdgeSizeVisible = true;

            EdgeSize = _widthOriginal < _heightOriginal ? _widthOriginal : _heightOriginal;
        }

        private void SetDimensions()
        {
            IsSizeFixed = false;
            IsMultiplyVisible = true;
            IsWidthVisible = true;
            IsHeightVisible = true;
            IsEdgeSizeVisible = false;

            Width = _widthOriginal;
            Height = _heightOriginal;
        }

        /// <summary>
        /// The edge goes to the width when it is the long edge of a landscape image or the short
        /// edge of a portrait one; otherwise it goes to the height. A square image counts as not
        /// wider, so its long edge uses the height and its short edge uses the width, which gives
        /// the same result. At 4000x3000, a short edge of 1500 sets the height to 1500 and the
        /// width to 2000.
        /// </summary>
        private void CalculateImageSize()
        {
            if (_ratio == 0f)
            {
                return;
            }

            Size size;
            bool isWidthMore = _widthOriginal > _heightOriginal;

            if (_resizeType == ResizeTypes.LongEdge && isWidthMore ||
                _resizeType == ResizeTypes.ShortEdge && !isWidthMore)
            {
                size = CalculateSizeByWidth(_edgeSize);
            }
            else
            {
                size = CalculateSizeByHeight(_edgeSize);
            }

            _width = Convert.ToInt32(size.Width);
            _height = Convert.ToInt32(size.Height);

            RaisePropertyChanged(nameof(Width));
            RaisePropertyChanged(nameof(Height));

            SizeChanged?.Invoke();
        }

        /// <summary>
        /// Width follows from height and is capped at MaxEdgeSize; with ratio 1.333 a height of
        /// 3000 gives a width of 4000. A capped width brings the height down with it: 4000x2000
        /// with a height of 10000 gives 15000x7500.
        /// </summary>
        private Size CalculateSizeByHeight(int height)
        {
            int calculatedWidth = Math.Min(Convert.ToInt32(height * _ratio), MaxEdgeSize);
            int calculatedHeight = calculatedWidth == MaxEdgeSize ? Convert.ToInt32(calculatedWidth / _ratio) : height;

            return new Size(calculatedWidth, calculatedHeight);
        }

        /// <summary>
        /// The height follows from the width and is capped at MaxEdgeSize. The first local holds
        /// the derived height and the second holds the width, so the Size is built from them in
        /// reverse order. With ratio 0.5, a width of 10000 gives a height of 20000, which is capped
        /// to 15000 and brings the width down to 7500.
        /// </summary>
        private Size CalculateSizeByWidth(int width)
        {
            int calculatedWidth = Math.Min(Convert.ToInt32(width / _ratio), MaxEdgeSize);
            // A capped height brings the width down with it, as in CalculateSizeByHeight.
            int calculatedHeight = calculatedWidth == MaxEdgeSize ? Convert.ToInt32(calculatedWidth * _ratio) : width;

            return new Size(calculatedHeight, calculatedWidth);
        }
    }
}
