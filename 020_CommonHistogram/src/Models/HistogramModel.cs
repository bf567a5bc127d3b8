/*
 * Keeps the latest set of histogram bitmaps from the render manager and publishes the one that
 * matches the selected channel type. Images arrive by two paths: pushed through the manager's
 * HistogramImagesChanged event, or pulled with SetRenderedHistogramImage. Both paths store the
 * images and call ImageChanged, and so does SelectNextHistogram. ImageChanged passes
 * GetSelectedHistogram's result to HistogramChanged, so a listener assigned after images are set
 * misses that update.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;


namespace Common.Histogram.Models;

public class HistogramModel
{
    public HistogramModel(IRenderManager renderManager)
    {
        _renderManager = renderManager;
        // Subscribes during construction, so pushed images are stored even before anyone pulls
        // them.
        Init();
    }

    private void Init()
    {
        _renderManager.HistogramImagesChanged += OnHistogramImagesChanged;
    }

    private readonly IRenderManager _renderManager;

    /// <summary>
    /// This is a plain delegate field, not an event, so assigning it replaces any earlier listener.
    /// It is invoked with null while no images have arrived.
    /// </summary>
    public Action<BitmapSource> HistogramChanged;

    public void SetRenderedHistogramImage()
    {
        SetHistogramImages(_renderManager.GetHistogramImages());
    }

    public void SelectNextHistogram()
    {
        _typeHistogram = SwitchHistogramType();
        ImageChanged();
    }

    private HistogramEnum _typeHistogram;

    private void OnHistogramImagesChanged(HistogramImages images)
    {
        SetHistogramImages(images);
    }

    private HistogramImages _histogramImages;

    private void SetHistogramImages(HistogramImages images)
    {
       _histogramImages = images;
        ImageChanged();
    }

    private HistogramEnum GetDefaultHistogramType() => HistogramEnum.HistogramTypeMix;

    public HistogramEnum SwitchHistogramType()
    {
        // Enum.GetValues lists members in ascending order of their underlying values, so this
        // picks the next larger member. Past the last member, FirstOrDefault yields the enum's
        // default value.
        var next = Enum.GetValues(typeof(HistogramEnum)).Cast<HistogramEnum>().FirstOrDefault(x => x > _typeHistogram);
        // That default, or None, wraps the cycle back to HistogramTypeRed.
        return next == HistogramEnum.None ? HistogramEnum.HistogramTypeRed : next;
    }

    private void OnImageIsChanged()
    {
        _typeHistogram = GetDefaultHistogramType();
        ImageChanged();
    }

    private void ImageChanged()
    {
        HistogramChanged?.Invoke(GetSelectedHistogram());
    }

    private BitmapSource GetSelectedHistogram()
    {
        BitmapSource bitmapSource = null;

        if (_histogramImages != null)
            switch (_typeHistogram)
            {
                case HistogramEnum.HistogramTypeRed:
                    bitmapSource = _histogramImages.HistogramRed;
                    break;
                case HistogramEnum.HistogramTypeGreen:
                    bitmapSource = _histogramImages.HistogramGreen;
                    break;
                case HistogramEnum.HistogramTypeBlue:
                    bitmapSource =_histogramImages.HistogramBlue;
                    break;
                case HistogramEnum.HistogramTypeGray:
                    bitmapSource =_histogramImages.HistogramGray;
                    break;
                // Covers HistogramTypeMix and any other value, including the enum's default.
                default:
                    bitmapSource =_histogramImages?.HistogramMix;
                    break;
            }

        return bitmapSource;
    }
}
