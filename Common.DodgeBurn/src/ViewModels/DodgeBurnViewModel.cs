/*
 * Connects the shared image view and the app-wide mode commands to a DodgeBurnModel. The
 * constructor takes the image view's view model from its DataContext. It also points four shared
 * mediator commands at this instance's methods. OnNavigateTo gives the model the document, then
 * loads control settings so that pointer strokes on the image view reach the model's start, stroke
 * and stop methods. OnNavigateFrom undoes this in reverse order. The brush properties write
 * through to the model, which always receives size and softness together.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.DodgeBurn.Models;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using MiplWrapper;
using Prism.Commands;

namespace Common.DodgeBurn.ViewModels
{
    /// <summary>
    /// Dodge and burn over the shared image view: strokes paint the dodge and burn filter's mask;
    /// Done goes back to the image, keeping the strokes.
    /// </summary>
    public class DodgeBurnViewModel : ObservableItem, INavigateAware
    {
        private readonly DodgeBurnModel _model = new DodgeBurnModel();
        private readonly IImageViewModel _imageViewModel;

        private DelegateCommand _doneCommand;

        public DodgeBurnViewModel(GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            // A DataContext that does not implement IImageViewModel makes this cast throw
            // InvalidCastException.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            // Each assignment replaces the shared command's handler, so the view model constructed
            // most recently receives these commands.
            var modes = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            modes.DodgeAndBurnDone.ActionExecute = Done;
            modes.IncreaseBrushSizeDnB.ActionExecute = IncreaseBrushSize;
            modes.DecreaseBrushSizeDnB.ActionExecute = DecreaseBrushSize;
            modes.ChangeDodgeBurnBrushMode.ActionExecute = ChangeBrushMode;
        }

        public GLImageView.Views.GLImageView ImageView { get; }

        public int BrushSize
        {
            get => _model.BrushSize;
            set
            {
                // SetBrush takes both values, so the current softness is passed back unchanged;
                // any range check on the size is left to the model.
                _model.SetBrush(value, _model.BrushSoftness);
                RaisePropertyChanged(nameof(BrushSize));
            }
        }

        public int BrushSoftness
        {
            get => _model.BrushSoftness;
            set
            {
                _model.SetBrush(_model.BrushSize, value);
                RaisePropertyChanged(nameof(BrushSoftness));
            }
        }

        public bool IsBurnMode
        {
            // True means the model is in ERASER mode; the setter maps true to ERASER and false to
            // PAINT.
            get => _model.BrushMode == BrushModeEnum.ERASER;
            set
            {
                _model.SetBrushMode(value ? BrushModeEnum.ERASER : BrushModeEnum.PAINT);
                RaisePropertyChanged(nameof(IsBurnMode));
            }
        }

        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(Done));

        public void Done()
        {
            // Done only navigates to the Move module and does not call the model itself.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        /// <summary>
        /// Goes through the BrushSize setter so the model and the bound view both see the step of
        /// one.
        /// </summary>
        public void IncreaseBrushSize() => BrushSize++;

        public void DecreaseBrushSize() => BrushSize--;

        /// <summary>
        /// Dodge to burn and back.
        /// </summary>
        public void ChangeBrushMode() => IsBurnMode = !IsBurnMode;

        public void OnNavigateTo(IImageDocument document)
        {
            // The model gets the document before the stroke callbacks are installed, so the first
            // stroke already has a document to work on.
            _model.NavigateTo(document);
            _imageViewModel.LoadControlSettings(new ControlSettings
            {
                // The image view hands a brush its strokes.
                ControlType = NavigationToViewEnum.Brush,
                IsCanQuickCompare = true,
                StartDraw = _model.StartStroke,
                Drawing = _model.Stroke,
                StopDraw = _model.StopStroke
            });
        }

        public void OnNavigateFrom()
        {
            // Settings are reset before the model is released, so no stroke callback reaches the
            // model after NavigateFrom.
            _imageViewModel.ResetControlSettings();
            _model.NavigateFrom();
        }
    }
}
