/*
 * Binds the clone and stamp model to the shared image view and to the global mode commands. The
 * constructor points the shared done, brush size and softness commands at this instance.
 * OnNavigateTo returns to source mode, prepares the model and only then hands the view its drawing
 * callbacks; OnNavigateFromAsync takes them back before the model completes or cancels the
 * session. The first press after entering picks the source, and later presses start strokes.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.CloneAndStamp.Models;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using MiplWrapper;
using Prism.Commands;

namespace Common.CloneAndStamp.ViewModels
{
    /// <summary>
    /// The clone and stamp tool over the shared image view: in source mode a click picks the
    /// source, then strokes stamp from it; Done adds the result as a layer, Cancel drops it.
    /// </summary>
    public class CloneAndStampViewModel : ObservableItem, INavigateAwareAsync
    {
        private const int SoftnessStep = 10;

        private readonly CloneAndStampModel _model = new CloneAndStampModel();
        private readonly IImageViewModel _imageViewModel;
        private bool _isSourceMode = true;

        private DelegateCommand _doneCommand;
        private DelegateCommand _cancelCommand;

        public CloneAndStampViewModel(GLImageView.Views.GLImageView imageView)
        {
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            // The view's DataContext must already be its image view model; a cast to a type it
            // does not implement throws.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            var modes = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            // These assignments replace the handlers the shared commands held, so the view model
            // constructed last receives them.
            modes.CloneStampDone.ActionExecute = Done;
            modes.IncreaseBrushSizeCnS.ActionExecute = IncreaseBrushSize;
            modes.DecreaseBrushSizeCnS.ActionExecute = DecreaseBrushSize;
            modes.IncreaseBrushSoftnessCnS.ActionExecute = IncreaseBrushSoftness;
            modes.DecreaseBrushSoftnessCnS.ActionExecute = DecreaseBrushSoftness;
        }

        public GLImageView.Views.GLImageView ImageView { get; }

        public bool IsSourceMode
        {
            get => _isSourceMode;
            set
            {
                if (_isSourceMode != value)
                {
                    _isSourceMode = value;
                    RaisePropertyChanged(nameof(IsSourceMode));
                }
            }
        }

        public int BrushSize
        {
            get => _model.BrushSize;
            set
            {
                // The model clamps the size to 1–50, so the getter can differ from the value set;
                // at 50, IncreaseBrushSize sets 51 and 50 is kept. The change is raised anyway, so
                // the view rereads the clamped value.
                _model.SetBrush(value, _model.BrushSoftness);
                RaisePropertyChanged(nameof(BrushSize));
            }
        }

        public int BrushSoftness
        {
            get => _model.BrushSoftness;
            set
            {
                // Softness is clamped to 0–100; for example, 95 plus one step of 10 gives 100.
                _model.SetBrush(_model.BrushSize, value);
                RaisePropertyChanged(nameof(BrushSoftness));
            }
        }

        public bool IsEraseMode
        {
            get => _model.BrushMode == BrushModeEnum.ERASER;
            set
            {
                // Without a prepared service, the model only stores the mode and applies it when
                // the session is prepared.
                _model.SetBrushMode(value ? BrushModeEnum.ERASER : BrushModeEnum.PAINT);
                RaisePropertyChanged(nameof(IsEraseMode));
            }
        }

        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(Done));

        /// <summary>
        /// Clearing the model's stroke flag before leaving makes its NavigateFromAsync drop the
        /// working layer instead of adding it.
        /// </summary>
        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() =>
        {
            _model.Cancel();
            Done();
        }));

        /// <summary>
        /// Back to the image; leaving adds the stamped layer.
        /// </summary>
        public void Done()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        public void IncreaseBrushSize() => BrushSize++;

        public void DecreaseBrushSize() => BrushSize--;

        public void IncreaseBrushSoftness() => BrushSoftness += SoftnessStep;

        public void DecreaseBrushSoftness() => BrushSoftness -= SoftnessStep;

        public async void OnNavigateTo(IImageDocument document)
        {
            // Set before the await, so the first press of every session picks the source.
            IsSourceMode = true;
            await _model.NavigateToAsync(document);
            // Drawing, StopDraw and Moving go straight to the model, while a press goes through
            // OnStartDraw, which chooses between picking the source and starting a stroke.
            _imageViewModel.LoadControlSettings(new ControlSettings
            {
                ControlType = NavigationToViewEnum.Clone,
                IsCanQuickCompare = true,
                StartDraw = OnStartDraw,
                Drawing = _model.Stroke,
                StopDraw = _model.StopStroke,
                Moving = _model.Preview
            });
        }

        public async Task OnNavigateFromAsync()
        {
            // Taking the callbacks away first keeps strokes from reaching the model while it
            // completes or cancels the session.
            _imageViewModel.ResetControlSettings();
            await _model.NavigateFromAsync();
        }

        private void OnStartDraw(Point point)
        {
            if (IsSourceMode)
            {
                // A press in source mode only picks the source; the next press then fixes the
                // offset in the model.
                _model.SetSource(point);
                IsSourceMode = false;
            }
            else
            {
                // When preparing the working layer failed, the model has no service and ignores
                // the press.
                _model.StartStroke(point);
            }
        }
    }
}
