/*
 * Restores an image document from a saved history step held as a property-list dictionary. One
 * entry point reads the root node through the history manager from a path and the other takes the
 * node directly. Both hand it to ParseState, which applies orientation and crop and then rebuilds
 * the layers. The first saved node refills an existing layer, and each further node appends a new
 * adjustment or image layer after the current last one, then fills its filters, values and mask.
 * Cancellation surfaces as OperationCanceledException. The path-based entry logs any other
 * exception and reports ParsingError.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet.Nodes;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStepBase : IDeserializeHistoryStep
    {
        /// <inheritdoc />
        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(
            T document,
            IDeserializeSpecific<T> deserializeSpecific,
            IRenderManager renderManager,
            ILayersManager layersManager,
            string pathToStep,
            CancellationToken cancellationToken,
            bool canSetDocumentLoading = true)
          where T : IImageDocument
        {
            // This is the result returned when parsing throws anything other than cancellation.
            IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.ParsingError, string.Empty);
            try
            {
                result = await ParseState(
                    document.HistoryManager.GetHistoryStateRootNode(pathToStep),
                    document,
                    deserializeSpecific,
                    renderManager,
                    layersManager,
                    cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Rethrown so callers can tell a cancel from a parse failure.
                throw;
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }

            return result;
        }

        public async Task<IDeserializeHistoryStepResult> SetHistoryStep<T>(
            T document,
            IDeserializeSpecific<T> deserializeSpecific,
            IRenderManager renderManager,
            ILayersManager layersManager,
            DictionaryNode rootNode,
            CancellationToken cancellationToken,
            bool canSetDocumentLoading = true)
          where T : IImageDocument
        {
            // This overload catches nothing, so every exception reaches the caller.
            return await ParseState(rootNode, document, deserializeSpecific, renderManager, layersManager, cancellationToken);
        }

        /// <summary>
        /// Returns false without side effects when the orientation already matches. Otherwise it
        /// stores the new flip-rotate info first, because every following call reads it. It then
        /// pushes that info to rendering, brushes, layers and image size, and finally raises a UI
        /// update.
        /// </summary>
        private static bool SetImageOrientation(
            IImageDocument document,
            IRenderManager renderManager,
            ILayersManager layersManager,
            ImageOrientationEnum imageOrientation)
        {
            if (document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation() == imageOrientation)
            {
                return false;
            }

            document.FlipRotateImageManager.SetFlipRotateInfo(imageOrientation);
            renderManager.SetImageOrientation(document.FlipRotateImageManager.FlipRotateInfo);
            document.BrushService.SetImageOrientation(document.FlipRotateImageManager.FlipRotateInfo);
            layersManager.SetImageOrientation(document, document.FlipRotateImageManager.FlipRotateInfo);
            document.ImageStorage.UpdateImageSize(document.FlipRotateImageManager.FlipRotateInfo);
            document.FlipRotateImageManager.RaiseUIUpdate();

            return true;
        }

        /// <summary>
        /// Returns false when neither side has a crop. It crops and returns true when storage has
        /// no crop or a different one.
        /// </summary>
        private static async Task<bool> SetCropDescription(
            IImageDocument document,
            ICropAdjustment cropAdjustment,
            IImageStorage imageStorage,
            CropManager cropManager,
            CancellationToken cancellationToken)
        {
            if (imageStorage?.CropAdjustment == null && cropAdjustment == null)
            {
                return false;
            }

            if (imageStorage.CropAdjustment == null || !imageStorage.CropAdjustment.Equals(cropAdjustment))
            {
                await cropManager.CropImage(document, cropAdjustment, cancellationToken);
                return true;
            }
            return false;
        }

        private static async Task<IDeserializeHistoryStepResult> ParseState<T>(
            DictionaryNode rootNode,
            T document,
            IDeserializeSpecific<T> deserializeSpecific,
            IRenderManager renderManager,
            ILayersManager layersManager,
            CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // Returned unchanged when there is no Layers node or it has a single entry.
            IDeserializeHistoryStepResult result = new DeserializeHistoryStepResult(DocumentErrorsEnum.OK, string.Empty)
            {
                CurrentLayerPosition = 0,
                OrientationCanged = false,
            };

            var stateParserModel = new StateParserModel();
            var preferredCanvasSize = stateParserModel.GetPreferredCanvasSize(rootNode);

            var layerParserModel = new LayerParserModel(layersManager, preferredCanvasSize);

            var imageOrientation = stateParserModel.GetImageOrientation(rootNode);
            var cropAdjustment = stateParserModel.GetCropDescription(rootNode);

            // An empty preferred canvas size falls back to the saved crop image size, which is
            // then used to rescale the crop onto the current image size.
            var imageSize = preferredCanvasSize.IsEmpty ? stateParserModel.GetCropImageSize(rootNode) : preferredCanvasSize;
            cropAdjustment = CropHelper.ChangeCropCanvasSize(cropAdjustment, imageSize, document.ImageStorage.ImageInfo.ImageSize);

            // Orientation and crop are applied before any layer is parsed.
            var orientationChanged = SetImageOrientation(document, renderManager, layersManager, imageOrientation);
            await SetCropDescription(document, cropAdjustment, document.ImageStorage, document.CropManager, cancellationToken);

            var layerIndex = rootNode.GetValueLongNode("ActiveLayerIndex");

            var initialLayerDictionary = rootNode.GetDictionaryNode("InitialLayerDictionary");

            var layersNode = rootNode.GetArrayNode("Layers");
            var firstLayer = document.Layers.First();
            // A hidden first layer takes InitialLayerDictionary, and the first saved node goes to
            // the second layer. For example, with layers [hidden, base] and nodes [n0, n1]: hidden
            // gets the initial data, base gets n0, and n1 becomes a new layer.
            var parseFirstLayer = firstLayer.IsHidden;

            if (parseFirstLayer)
            {
                ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, initialLayerDictionary, firstLayer, cancellationToken);
            }

            if (layersNode != null)
            {
                for (var i = 0; i < layersNode.Count; i++)
                {
                    var layerNode = layersNode[i] as DictionaryNode;
                    if (i == 0 && parseFirstLayer)
                    {
                        ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, document.Layers[1], cancellationToken);
                    }
                    else if (i == 0)
                    {
                        ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, firstLayer, cancellationToken);
                    }
                    else
                    {
                        // Each node after the first adds a new layer. The first failing one ends
                        // parsing with its error result.
                        result = ParseLayer(layerParserModel, document, deserializeSpecific, layersManager, layerNode, cancellationToken);
                        if (result.ErrorCode != DocumentErrorsEnum.OK)
                        {
                            return result;
                        }

                        // When a preferred size is set, the canvas is resized after each added
                        // layer if it differs.
                        if (!preferredCanvasSize.IsEmpty && document.ImageStorage.ImageInfo.ImageSize != preferredCanvasSize)
                        {
                            layersManager.ChangeCanvasSize(document, preferredCanvasSize);
                        }

                        // The active index and orientation flag are recorded only once a layer has
                        // been added.
                        result.CurrentLayerPosition = (int)layerIndex;
                        result.OrientationCanged = orientationChanged;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The saved position ignores a hidden first layer, so 1 is added when one exists. For
        /// example, position 2 selects index 3. Out-of-range positions fall back to the first
        /// layer.
        /// </summary>
        private static void SelectActiveLayer(IImageDocument document, ILayersManager layersManager, int layerPos)
        {
            int layer;
            layer = layerPos;
            var layers = document.Layers;
            if (layers.First().IsHidden)
                layer += 1;

            var newLayer = layers.First();
            if ((layer >= 0) && (layer < layers.Count))
                newLayer = document.Layers.ToList()[layer];

            if (newLayer != null)
                layersManager.SetCurrentLayer(document, newLayer.ID);
        }

        /// <summary>
        /// Parses the filters group and applies it through the layers manager. It reuses the group
        /// identifier as workspace id and clears the workspace-changed flag, then sets layer values
        /// and the mask. Cancellation is checked between steps. Returns OK whenever it completes.
        /// </summary>
        private static DocumentErrorsEnum ParseLayerData<T>(
            LayerParserModel layerParserModel,
            T document,
            IDeserializeSpecific<T> deserializeSpecific,
            ILayersManager layersManager,
            DictionaryNode layerNode,
            Interfaces.ILayer layer,
            System.Threading.CancellationToken cancellationToken)
            where T : IImageDocument
        {
            var filtersGroupParserModel = new DeserializeFiltersGroup(document.CacheManager, document.NumberGeneratorService);
            cancellationToken.ThrowIfCancellationRequested();
            var filtersGroupDTO = filtersGroupParserModel.ParseFiltersGroup(layerNode, layer, deserializeSpecific);

            cancellationToken.ThrowIfCancellationRequested();
            layersManager.UpdateFilterGroup(document, layer.ID, filtersGroupDTO, cancellationToken);
            layer.FiltersGroup.GroupIdentifier = filtersGroupDTO.GroupIdentifier;
            (layer as DataModels.Layer).IsWorkspaceChanged = false;
            (layer as DataModels.Layer).SetWorkspaceId(filtersGroupDTO.GroupIdentifier);

            cancellationToken.ThrowIfCancellationRequested();
            layerParserModel.SetLayerValues(document, layerNode, (DataModels.Layer)layer, layer.IsBaseLayer);

            cancellationToken.ThrowIfCancellationRequested();
            layerParserModel.SetLayerMask(document, layerNode, layer, cancellationToken);

            return DocumentErrorsEnum.OK;
        }

        private static IDeserializeHistoryStepResult ParseLayer<T>(
            LayerParserModel layerParserModel,
            T document,
            IDeserializeSpecific<T> deserializeSpecific,
            ILayersManager layersManager,
            DictionaryNode layerNode,
            CancellationToken cancellationToken)
            where T : IImageDocument
        {
            // ParsingError is returned when the document has no layer to append after.
            var layers = document.Layers;
            if (layers.Count == 0)
            {
                return new DeserializeHistoryStepResult(DocumentErrorsEnum.ParsingError, string.Empty);
            }

            var currentLayerId = layers.Last().ID;

            var texturePath = layerNode.GetValueStringNode("TexturePath");
            var originalHashTextureName = layerNode.GetValueStringNode("HistoryTextureName");

            Interfaces.ILayer texturelayer = null;
            // With neither a texture path nor a hashed texture name, an adjustment layer is added
            // instead of an image layer.
            if (string.IsNullOrEmpty(texturePath) && string.IsNullOrEmpty(originalHashTextureName))
            {
                texturelayer = layersManager.AddAdjustmentLayerAfterLayer(document, currentLayerId, cancellationToken);
            }
            else
            {
                var fileName = string.Empty;
                cancellationToken.ThrowIfCancellationRequested();
                if (!string.IsNullOrEmpty(texturePath))
                {
                    fileName = document.CacheManager.GetPathFileByKey(texturePath);
                }

                cancellationToken.ThrowIfCancellationRequested();
                // The file is resolved by cache key first, then by the hashed resource name.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = document.CacheManager.GetFullPathToResource(originalHashTextureName);
                }

                // RAW files are refused when RAW loading is not permitted, and the extension is
                // returned as error info.
                var (isCorrectRaw, extension) = ValidateRaw(fileName);
                if (!isCorrectRaw)
                {
                    return new DeserializeHistoryStepResult(DocumentErrorsEnum.InvalidRawFormat, extension);
                }
                
                var image = LoadImage(document.CacheManager, deserializeSpecific, fileName, cancellationToken);
                if (image == null)
                {
                    return new DeserializeHistoryStepResult(DocumentErrorsEnum.ParsingError, string.Empty);
                }

                cancellationToken.ThrowIfCancellationRequested();
                texturelayer = layersManager.AddImageLayerAfterLayer(
                    document,
                    new Core.DataModels.Parameters.AddImageLayerParameters(
                        image,
                        Path.GetFileName(fileName),
                        fileName,
                        currentLayerId,
                        false),
                    cancellationToken);

                // Layers restored from a hashed texture name are marked as having a modified
                // original texture.
                if (!string.IsNullOrEmpty(originalHashTextureName))
                {
                    ((DataModels.Layer)texturelayer).SetLayerOriginalTextureModyfied();
                }
            }

            return new DeserializeHistoryStepResult(ParseLayerData(layerParserModel, document, deserializeSpecific, layersManager, layerNode, texturelayer, cancellationToken), string.Empty);
        }

        /// <summary>
        /// Compressed bytes from the cache are preferred. Without them the document-specific loader
        /// reads the file.
        /// </summary>
        private static IMiplImage LoadImage<T>(ICacheManager cacheManager, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken)
            where T : IImageDocument
        {
            var bytes = cacheManager.GetCompressData(fileName, cancellationToken);
            if(bytes == null)
            {
                return deserializeSpecific.LoadImage(fileName, cancellationToken);
            }

            return new MiplImage(IOContainer.Instance.Resolve<IResultFactory>(), IOContainer.Instance.Resolve<IConvertImageHelper>(), bytes);
        }

        /// <summary>
        /// The extension is lowercased before the RAW check. A permitted file yields (true, "").
        /// </summary>
        private static (bool, string) ValidateRaw(string pathToFile)
        {
            var extension = Path.GetExtension(pathToFile);
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages)
                && ImageFileTypes.IsRawExtension(extension?.ToLower()))
            {
                return (false, extension);
            }

            return (true, string.Empty);
        }
    }
}
