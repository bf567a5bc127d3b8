using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Logics;
using DBCoreWinWrapper;
using Prism.Events;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The gallery's images: those of the library's current node, the selected ones, and the marks
    /// set on them. Nothing is loaded until the start has finished (RaiseReadyForImagesLoading).
    /// </summary>
    public class GalleryManager
    {
        private readonly IDBManager _dbManager;
        private readonly INodeManager _nodeManager;
        private readonly IEventAggregator _eventAggregator;
        private bool _isReadyForImagesLoading;

        public GalleryManager(IDBManager dbManager, INodeManager nodeManager)
        {
            _dbManager = dbManager;
            _nodeManager = nodeManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<DAMEvents.SelectedNodeModelChanged>().Subscribe(OnSelectedNodeModelChanged);
        }

        public IReadOnlyList<IDAMImageModel> Images { get; private set; } = new IDAMImageModel[0];

        public IDAMImageModel CurrentSelectedModel { get; private set; }

        /// <summary>
        /// The images the marks and the adjustments go to: the selected one, or every image of the
        /// gallery after SelectAll; none while no image is selected.
        /// </summary>
        public IReadOnlyList<IDAMImageModel> SelectedImages { get; private set; } = new IDAMImageModel[0];

        public void RaiseReadyForImagesLoading()
        {
            _isReadyForImagesLoading = true;
            LoadImages();
        }

        public void SelectImage(IDAMImageModel imageModel)
        {
            CurrentSelectedModel = imageModel;
            SelectedImages = imageModel == null ? new IDAMImageModel[0] : new[] { imageModel };
            _eventAggregator.GetEvent<DAMEvents.SelectedImagesChanged>().Publish(SelectedImages);
            _eventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(imageModel));
        }

        /// <summary>
        /// Every image of the gallery; the image selected stays the one shown, the first one when
        /// none was.
        /// </summary>
        public void SelectAll()
        {
            if (CurrentSelectedModel == null && Images.Count > 0)
            {
                SelectImage(Images[0]);
            }

            SelectedImages = Images;
            _eventAggregator.GetEvent<DAMEvents.SelectedImagesChanged>().Publish(SelectedImages);
        }

        public void DeselectAll()
        {
            SelectImage(null);
        }

        /// <summary>
        /// Selects the image at the place the move gives from the selected one's (-1 for none),
        /// kept within the gallery.
        /// </summary>
        public void SelectImageAt(Func<int, int> move)
        {
            if (Images.Count == 0)
            {
                return;
            }

            int index = move(Images.ToList().IndexOf(CurrentSelectedModel));
            IDAMImageModel image = Images[Math.Max(0, Math.Min(Images.Count - 1, index))];
            if (image != CurrentSelectedModel)
            {
                SelectImage(image);
            }
        }

        public void SetRating(int rating)
        {
            SetUserAttribute(image => new RatingAttributeValue(rating));
        }

        /// <summary>
        /// One star more or less on each selected image, kept within 0 (unrated) and 5.
        /// </summary>
        public void ChangeRating(int change)
        {
            SetUserAttribute(image => new RatingAttributeValue(Math.Max(0, Math.Min(5, image.Rating + change))));
        }

        public void SetColor(ImageColorType color)
        {
            SetUserAttribute(image => new ColorAttributeValue((int)color));
        }

        public void SetFlag(ImageFlagType flag)
        {
            SetUserAttribute(image => new MarkerAttributeValue((int)flag));
        }

        /// <summary>
        /// The images leave their folder's view for the Trash, stamped with the time they were
        /// trashed (Unix seconds).
        /// </summary>
        public void MoveToTrash()
        {
            if (SelectedImages.Count > 0)
            {
                SetUserAttribute(image => new TrashedDateAttributeValue(DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
                SetUserAttribute(image => new TrashAttributeValue(true));
                LoadImages();
            }
        }

        private void SetUserAttribute<T>(Func<IDAMImageModel, IAttributeValue<T>> value)
        {
            foreach (IDAMImageModel image in SelectedImages)
            {
                image.SetUserAttribute(value(image));
            }
        }

        private void OnSelectedNodeModelChanged(CatalogNodeModel node)
        {
            if (_isReadyForImagesLoading)
            {
                LoadImages();
            }
        }

        private void LoadImages()
        {
            CatalogNodeModel node = _nodeManager.CurrentNode;
            Images = node == null
                ? new IDAMImageModel[0]
                : _dbManager.GetImages().Where(node.ContainsImage).ToList();

            // The selection stays on its image while the image is still shown.
            IDAMImageModel selected = Images.FirstOrDefault(image => image.Guid == CurrentSelectedModel?.Guid);
            if (selected != CurrentSelectedModel)
            {
                SelectImage(selected);
            }

            _eventAggregator.GetEvent<DAMEvents.GalleryImagesAdded>().Publish(new ImagesUpdatedArgs(Images));
        }
    }
}
