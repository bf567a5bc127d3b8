/*
 * Exposes the model's currently selected histogram bitmap as a bindable HistogramImage property,
 * plus a command that cycles the histogram type.
 */
using Common.Core.Interfaces;
using Common.Histogram.Models;
using Common.MVVM;
using Prism.Commands;
using System.Windows.Media.Imaging;
namespace Common.Histogram.ViewModels;

public class HistogramViewModel : ObservableItem
{

    private HistogramModel _histogramModel;

    public HistogramViewModel(IRenderManager renderManager)
    {
        _histogramModel = new HistogramModel(renderManager);
        Init();
    }

    private void Init()
    {
        // The callback is assigned before the initial pull so that SetRenderedHistogramImage's
        // result reaches HistogramImage.
        _histogramModel.HistogramChanged = SetHistogramImage;
        _histogramModel.SetRenderedHistogramImage();
    }

    private void SetHistogramImage(BitmapSource image)
    {
        HistogramImage = image;
    }

    private BitmapSource _histogramImage;
    public BitmapSource HistogramImage
    {
        get => _histogramImage;
        set
        {
            // Reference comparison, so change notification is raised only when a different bitmap
            // instance arrives.
            if (_histogramImage != value)
            {
                _histogramImage = value;
                RaisePropertyChanged();
            }
        }
    }

    private DelegateCommand _histogramChangeCommand;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public DelegateCommand HistogramChangeCommand => _histogramChangeCommand ??= new DelegateCommand(HistogramChangeCommandExecute);

    private void HistogramChangeCommandExecute()
    {
        _histogramModel.SelectNextHistogram();
    }
}
