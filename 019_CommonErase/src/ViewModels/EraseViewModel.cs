/*
 * Runs the erase screen: it links the image view's drawing callbacks, the toolbar view model and
 * the EraseModel over the screen's navigation lifetime. The constructor and Init build the model,
 * pick a toolbar view by application ID and create the toolbar view model that shares the model.
 * OnNavigateTo subscribes to model, scale and layout events, waits for the model to prepare and
 * only then loads the drawing callbacks into the image view. OnNavigateFromAsync removes the
 * callbacks, waits for the erase to complete and undoes the same subscriptions.
 */
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Erase.Models;
using Common.ImageView.Models;
using Common.Infrastructure;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Modes;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Common.Erase.ViewModels
{
    public class EraseViewModel : ObservableItem, INavigateAwareAsync
    {
        #region Private

        private readonly IRenderManager _renderManager;
        private EraseModel _model;
        private EraseToolbarViewModel _toolBarViewModel;
        private IEventAggregator _eventAggregator;
        private GLImageView.Views.GLImageView _imageView;
        private IImageViewModel _imageViewModel;
        private SubscriptionToken _eventToken;

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new command, which forwards wheel events to ChangeBrushSize.
        /// </summary>
        public ICommand MouseWheelCommand => new DelegateCommand<MouseWheelEventArgs>(ChangeBrushSize);

        #endregion Commands

        #region Properties

        private FrameworkElement _toolbarView;
        public FrameworkElement ToolbarView
        {
            get => _toolbarView;
            set
            {
                if (!Equals(_toolbarView, value))
                {
                    _toolbarView = value;
                    RaisePropertyChanged(nameof(ToolbarView));
                }
            }
        }

        public EraseToolbarViewModel ToolBarViewModel
        {
            get => _toolBarViewModel;
            set
            {
                if (_toolBarViewModel != value)
                {
                    _toolBarViewModel = value;
                    RaisePropertyChanged(nameof(ToolBarViewModel));
                }
            }
        }

        public GLImageView.Views.GLImageView ImageView
        {
            get => _imageView;
            set
            {
                if (_imageView != value)
                {
                    _imageView = value;
                    RaisePropertyChanged(nameof(ImageView));
                }
            }
        }

        #endregion

        public EraseViewModel(IRenderManager renderManager, ILayersManager layersManager, GLImageView.Views.GLImageView imageView)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            // The image view's DataContext must implement IImageViewModel, or the cast throws.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            _model = new EraseModel(renderManager, layersManager);
            _model.MaskVisibilityChanged += OnMaskVisibilityChanged;
            Init();
        }

        private void Init()
        {
            // Application IDs not listed here leave ToolbarView null.
            switch (ApplicationHelper.Instance.AppInfo.ApplicationID)
            {
                case Infrastructure.Enums.ApplicationIDEnum.BellerioAurora:
                    ToolbarView = new Views.ToolbarEraseAuroraView();
                    break;
                case Infrastructure.Enums.ApplicationIDEnum.Sydalin3:
                case Infrastructure.Enums.ApplicationIDEnum.Aurora2018:
                case Infrastructure.Enums.ApplicationIDEnum.Sydalin4:
                    ToolbarView = new Views.ToolbarEraseSydalinView();
                    break;
            }

            // The mask starts hidden. It is shown again when the model reports a visibility change
            // or when drawing starts.
            _imageViewModel.IsMaskVisible = false;
            _imageViewModel.IsFillEmptyMask = false;
            // Assigned to the field, so no ToolBarViewModel change is raised. The toolbar and this
            // view model share one EraseModel.
            _toolBarViewModel = new EraseToolbarViewModel(_model);
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        private void OnCurrentLayoutChanged()
        {
            _toolBarViewModel.RedrawMask();
        }

        private void OnMaskVisibilityChanged(bool isMaskVisible)
        {
            _imageViewModel.IsMaskVisible = isMaskVisible;
        }

        private void OnPartImageCurrentChanged(ImageVary imageVary)
        {
            _imageViewModel.PartImageZoom = imageVary;
        }

        /// <summary>
        /// A stroke opens before its first point is sent, so that point belongs to the new stroke.
        /// </summary>
        private void OnStartDraw(Point point)
        {
            _model.StartStroke();
            _model.Stroke(point);
        }

        private void OnDrawing(Point point)
        {
            // Sets the mask visible on every drawing point, so erasing is seen even if the mask
            // was hidden.
            _imageViewModel.IsMaskVisible = true;
            _model.Stroke(point);
        }

        private void OnStopDraw()
        {
            _model.StopStroke();
        }

        /// <summary>
        /// Links the image view's draw start, move and stop callbacks to the model's stroke calls.
        /// </summary>
        private IControlSettings CreateControlSettings(IImageDocument imageDocument)
        {
            return new ControlSettings()
            {
                ControlType = Infrastructure.Enums.NavigationToViewEnum.Erase,
                IsCanQuickCompare = true,
                IsCanCompare = false,
                StartDraw = OnStartDraw,
                StopDraw = OnStopDraw,
                Drawing = OnDrawing
            };
        }

        private void ChangeBrushSize(MouseWheelEventArgs mouseWheelEventArgs)
        {
            // The brush is resized only while a Shift key is held. Example: a wheel delta of 120
            // becomes 120 / 10 = 12, the same step the toolbar uses. A delta below 10 becomes 0
            // because of integer division.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                ToolBarViewModel.ChangeBrushSize(mouseWheelEventArgs.Delta / 10);
            }
        }

        /// <summary>
        /// A null document does nothing. Model event handlers are attached before NavigateTo, so
        /// events raised during it reach them.
        /// </summary>
        public async void OnNavigateTo(IImageDocument document)
        {
            if (document != null)
            {
                _model.CurrentLayoutChanged += OnCurrentLayoutChanged;
                _model.PartImageCurrentChanged += OnPartImageCurrentChanged;

                _model.NavigateTo(document);

                _renderManager.ScaleChanged += OnScaleChanged;
                // The token is kept so OnNavigateFromAsync can unsubscribe. The direct call
                // afterward fills in the current layout name without waiting for an event.
                _eventToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);
                OnLayoutChanged(document?.CurrentLayout);
                ToolBarViewModel.UpdateBrushSettings();

                _eventAggregator.GetEvent<ShowProgress>().Publish(new Infrastructure.DataModels.BlockingProgressInfo(Localizer.Helpers.TranslatorExtension.Translate("Preparing...")));
                // Drawing callbacks are loaded only after preparation finishes, so strokes cannot
                // reach the model before it is ready.
                await _model.PrepareEraseAsync();
                _eventAggregator.GetEvent<HideProgress>().Publish();

                _imageViewModel.LoadControlSettings(CreateControlSettings(document));
                _imageViewModel.IsFillEmptyMask = false;
            }
        }

        public async Task OnNavigateFromAsync()
        {
            // Drawing callbacks are removed before the erase completes, so no new strokes arrive
            // during CompleteErase. The unsubscriptions below undo those made in OnNavigateTo.
            _imageViewModel.ResetControlSettings();
            _eventAggregator.GetEvent<ShowProgress>().Publish(new Infrastructure.DataModels.BlockingProgressInfo(Localizer.Helpers.TranslatorExtension.Translate("Erasing...")));
            await _model.CompleteErase();
            _eventAggregator.GetEvent<HideProgress>().Publish();

            _model.NavigateFrom();
            _model.CurrentLayoutChanged -= OnCurrentLayoutChanged;
            _model.PartImageCurrentChanged -= OnPartImageCurrentChanged;
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_eventToken);
            _renderManager.ScaleChanged -= OnScaleChanged;
            _imageViewModel.PartImageZoom = null;
        }

        /// <summary>
        /// The new scale is not used here. The brush size is sent again and mask reception restarts
        /// for the new view.
        /// </summary>
        private void OnScaleChanged(double _)
        {
            ToolBarViewModel.UpdateBrushSettings();
            _model?.StartReceiveMask();
        }

        /// <summary>
        /// A null layout clears the name.
        /// </summary>
        private void OnLayoutChanged(ILayout layout) => ToolBarViewModel.SelectedLayoutName = layout?.Name;
    }
}
