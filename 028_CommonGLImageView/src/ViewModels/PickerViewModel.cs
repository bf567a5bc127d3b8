using System.Windows;
using System.Windows.Input;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Document;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Events;

namespace Common.GLImageView.ViewModels
{
    /// <summary>
    /// The colour picker over the image: while updating, the pixel under the pointer goes to the
    /// document's picker service, which publishes the colours around it.
    /// </summary>
    public class PickerViewModel : ObservableItem, IPickerViewModel
    {
        private IImageDocument _document;
        private bool _isPopupVisible;
        private Point _pickerPosition;

        public PickerViewModel()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => _document = document, ThreadOption.PublisherThread, true);
        }

        public bool IsMouseOver { get; set; }

        public bool IsProcessing { get; private set; }

        public bool IsPopupVisible
        {
            get => _isPopupVisible;
            private set
            {
                if (_isPopupVisible != value)
                {
                    _isPopupVisible = value;
                    RaisePropertyChanged(nameof(IsPopupVisible));
                }
            }
        }

        /// <summary>
        /// Where the pointer is over the image view, for the popup to follow.
        /// </summary>
        public Point PickerPosition
        {
            get => _pickerPosition;
            private set
            {
                if (_pickerPosition != value)
                {
                    _pickerPosition = value;
                    RaisePropertyChanged(nameof(PickerPosition));
                }
            }
        }

        /// <summary>
        /// The picker service belongs to the editor's document.
        /// </summary>
        private PreviewImageDocument Document => _document as PreviewImageDocument;

        public void StartProcessing()
        {
            IsProcessing = true;
        }

        public void StopProcessing()
        {
            HidePopup();
            StopUpdate();
            IsProcessing = false;
        }

        public void StartUpdate()
        {
            Document?.PickerService?.StartUpdateAsync(Document);
        }

        public void StopUpdate()
        {
            Document?.PickerService?.StopUpdate(Document);
        }

        public void ShowPopup()
        {
            IsPopupVisible = true;
        }

        public void HidePopup()
        {
            IsPopupVisible = false;
        }

        /// <summary>
        /// The popup stays while the pointer is still over the view (it may have moved onto the
        /// popup itself).
        /// </summary>
        public void TryHidePopup(MouseEventArgs args)
        {
            if (!IsMouseOver)
            {
                HidePopup();
            }
        }

        public void UpdatePickerPosition(MouseEventArgs args)
        {
            UpdatePickerPosition(args.GetPosition(args.Source as IInputElement));
        }

        public void UpdatePickerPosition(object source, IManipulator manipulator)
        {
            UpdatePickerPosition(manipulator.GetPosition(source as IInputElement));
        }

        public void SelectPixel(MouseButtonEventArgs args)
        {
            SelectPixel(args.Source, args.GetPosition(args.Source as IInputElement));
        }

        public void SelectPixel(object source, Point position)
        {
            UpdatePickerPosition(position);
        }

        private void UpdatePickerPosition(Point position)
        {
            PickerPosition = position;
            var document = Document;
            if (document?.PickerService != null)
            {
                document.PickerService.UpdatePickerPosition(document, document.ImageStorage.ImageState.GetImagePointInPixel(position));
            }
        }
    }
}
