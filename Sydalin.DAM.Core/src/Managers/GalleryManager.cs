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
    /// The gallery's images: those of the library's current node, the selected one, and the marks
    /// set on it. Nothing is loaded until the start has finished (RaiseReadyForImagesLoading).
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

        public void RaiseReadyForImagesLoading()
        {
            _isReadyForImagesLoading = true;
            LoadImages();
        }

        public void SelectImage(IDAMImageModel imageModel)
        {
            CurrentSelectedModel = imageModel;
            _eventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(imageModel));
        }

        public void SetRating(int rating)
        {
            CurrentSelectedModel?.SetUserAttribute(new RatingAttributeValue(rating));
        }

        public void SetColor(ImageColorType color)
        {
            CurrentSelectedModel?.SetUserAttribute(new ColorAttributeValue((int)color));
        }

        public void SetFlag(ImageFlagType flag)
        {
            CurrentSelectedModel?.SetUserAttribute(new MarkerAttributeValue((int)flag));
        }

        /// <summary>
        /// The image leaves its folder's view for the Trash, stamped with the time it was trashed
        /// (Unix seconds).
        /// </summary>
        public void MoveToTrash()
        {
            if (CurrentSelectedModel != null)
            {
                CurrentSelectedModel.SetUserAttribute(new TrashedDateAttributeValue(DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
                CurrentSelectedModel.SetUserAttribute(new TrashAttributeValue(true));
                LoadImages();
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
