/*
 * Loads an image into a document as a base layer with an initial adjustment layer and filter
 * group, and keeps the document's original image in step with the base layer when the load state
 * changes. The load path opens an update batch, adds the layers, and closes the batch by awaiting
 * a render only for a new document. The load-state path reads the state from the original,
 * refreshes image info from the base layer, stores the state, and then replaces the original with
 * the base layer's image data inside its own update batch.
 */
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using MiplWrapper;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Core.Managers.Layers
{
    public class AuroraLayersManager : LayersManager
    {
        private UIController _uiController;

        public AuroraLayersManager(UIController uiController, IBindManager bindManager)
            : base(uiController, bindManager, null, null, null)
        {
            // A null controller is rejected with NullReferenceException here, after the base
            // constructor has already received the same argument.
            _uiController = uiController ?? throw new System.NullReferenceException();
        }

        //start Load wait render
        public override async Task<ILayer> LoadImageWaitRenderAsync(IImageDocument document, string cacheNameImageFile, string layerName, MiplImageData middleImage, bool isNewDocument, CancellationToken cancellationToken)
        {
            // When isNewDocument is false, this method returns without ending the batch opened
            // here.
            BeginUpdate();
            AddInitialImageLayer(document, cacheNameImageFile, layerName, true);
            if (middleImage != null)
            {
                // A supplied middle image replaces the original before the adjustment layer and
                // filter group are built on the base layer.
                ChangeOriginal(document, middleImage);
            }
            var baseLayer = AddInitialAdjustmentLayer(document);
            CreateFilterGroup(document, baseLayer);
            if (isNewDocument)
            {
                await EndUpdateWaitRenderAsync(document, cancellationToken);
            }
            // The load state is stored after any render wait, so it reflects the original at the
            // end of loading.
            document.ImageStorage.ImageState.SetImageLoadState((ImageLoadState)document.Original.GetLoadState());
            return baseLayer;
        }

        public override void UpdateImageOnLoadStateChanged(IImageDocument document)
        {
            ImageLoadState state = (ImageLoadState)document.Original.GetLoadState();
            UpdateImageInfo(document, state, CancellationToken.None);
            document.ImageStorage.ImageState.SetImageLoadState(state);
            // The original is replaced only after the new state is stored; UpdateOriginal returns
            // without opening a batch when there is no base layer or its image data is null.
            UpdateOriginal(document);
        }
        private void UpdateImageInfo(IImageDocument document, ImageLoadState state, CancellationToken token)
        {
            var baseLayer = document.Layers.FirstOrDefault(l => l.IsBaseLayer);
            state.ImageInfo = document.ImageStorage.GetImageInfo(baseLayer, token);
        }
        private void UpdateOriginal(IImageDocument document)
        {
            var middleImage = document.Layers.FirstOrDefault(l => l.IsBaseLayer)?.ImageSource.GetImageData();
            if (middleImage == null)
            {
                return;
            }
            BeginUpdate();
            ChangeOriginal(document, middleImage);
            // Closes the batch opened two lines above and renders the new original.
            EndUpdateRenderOriginal(document);
        }
        //end load middle image
    }
}
