/*
 * Wraps the shared GL image view for the place-centre tool. Each position written to
 * CursorPosition goes straight to PlaceCenterModel. OnNavigateTo hands the document to the model
 * and switches the image view to place-centre control settings. OnNavigateFrom resets those
 * settings and clears the model's document and filter.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.PlaceCenter.Models;
using Prism.Commands;

namespace Common.PlaceCenter.ViewModels
{
    /// <summary>
    /// The place-centre tool (and the sun rays' centre) over the shared image view: the position
    /// the place-centre behaviour reports on a click becomes the filter's centre; Done goes back
    /// to the image.
    /// </summary>
    public class PlaceCenterViewModel : ObservableItem, INavigateAware
    {
        /// <summary>
        /// Created with the view model. From its constructor on, it listens for the filter events,
        /// even before any navigation.
        /// </summary>
        private readonly PlaceCenterModel _model = new PlaceCenterModel();
        private readonly IImageViewModel _imageViewModel;
        private Point _cursorPosition;

        private DelegateCommand _doneCommand;

        public PlaceCenterViewModel(GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            // The cast throws if the image view's DataContext is not an IImageViewModel.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
        }

        public GLImageView.Views.GLImageView ImageView { get; }

        public Point CursorPosition
        {
            get => _cursorPosition;
            // There is no equality check and no PropertyChanged, so every write, even of the same
            // point, places the centre again.
            set
            {
                _cursorPosition = value;
                _model.PlaceCenter(value);
            }
        }

        /// <summary>
        /// Created on first use and then reused.
        /// </summary>
        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move)));

        public void OnNavigateTo(IImageDocument document)
        {
            _model.NavigateTo(document);
            _imageViewModel.LoadControlSettings(new ControlSettings { ControlType = NavigationToViewEnum.PlaceCenter });
        }

        public void OnNavigateFrom()
        {
            _imageViewModel.ResetControlSettings();
            _model.NavigateFrom();
        }
    }
}
