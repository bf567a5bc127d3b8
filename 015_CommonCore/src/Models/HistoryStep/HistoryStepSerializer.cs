/*
 * Turns an image document's current state into a SerializedDocumentState for one history step.
 * SerializeDocumentState creates a fresh _result, records the image size, and gathers orientation,
 * crop, current layer position, canvas size and the visible layers into a ParsedDocumentState.
 * While layers are serialized, every texture, history texture, mask and filter file they use is
 * appended to _result.CachedFilesNames. HistoryLayersParser then builds the state and crop nodes
 * from that parsed state, optionally hashed. The helpers write to the shared _result field, so
 * they only make sense inside a SerializeDocumentState call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
    /// <summary>
    /// Класс, для сериализации состояния рабочей области
    /// </summary>
    public class HistoryStepSerializer
    {
        public HistoryStepSerializer(ILayersManager layersManager)
        {
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        /// <summary>
        /// Сериализация состояния рабочей области
        /// </summary>
        internal SerializedDocumentState SerializeDocumentState(IImageDocument document, string pathToStateFile, bool doComputeHash = false)
        {
            // A new result per call keeps cached file names from an earlier step out of this one.
            _result = new SerializedDocumentState();
            // Set before the nodes are built because HistoryLayersParser.Serialize reads
            // _result.ImageSize.
            _result.ImageSize = document.ImageStorage.ImageInfo.ImageSize;

            var parsedDocumentState = CreateParsedDocumentStateFromImageDocument(document);

            CreateSerializedDocumentStateFromParsed(parsedDocumentState, pathToStateFile, doComputeHash);

            return _result;
        }

        /// <summary>
        /// Создать состояние документа из состояния навигатора
        /// </summary>
        private ParsedDocumentState CreateParsedDocumentStateFromImageDocument(IImageDocument document)
        {
            return new ParsedDocumentState
            {
                ImageOrientation = document.ImageStorage.FlipRotateInfo.GetImageOrientation(),
                CropAdjustment = document.ImageStorage.CropAdjustment,
                CurrentLayerPos = GetCurrentLayerPosition(document),
                PreferredStateCanvasSize = _layersManager.GetPreferredCanvasSize(document),
                Layers = SerializeLayers(document, document.Layers.ToArray()),
            };
        }

        /// <summary>
        /// Сериализация слоев
        /// </summary>
        private List<HistoryLayerInfo> SerializeLayers(IImageDocument document, IEnumerable<ILayer> layers)
        {
            // Hidden layers are dropped, so the serialized list can be shorter than
            // document.Layers; GetCurrentLayerPosition adjusts for this only when the first layer
            // is hidden.
            return layers
                .Where(l => !l.IsHidden)
                .Select(layer => SerializeToLayerInfo(document, layer, false))
                .ToList();
        }

        /// <summary>
        /// Сериализация слоя
        /// </summary>
        private HistoryLayerInfo SerializeToLayerInfo(IImageDocument document, ILayer layer, bool isInitialLayer)
        {
            // TexturePath and HistoryTextureName exclude each other: an unmodified texture is
            // stored as a cache key, a modified one as a history file name, and adjustment layers
            // get neither. MaskGuid is the mask file's name parsed as a Guid, or Guid.Empty when
            // there is no mask or the name is not a Guid.
            var result = new HistoryLayerInfo
            {
                TexturePath = SerializeImagePath(document.CacheManager, layer),
                HistoryTextureName = SerializeHistoryTexturePath(layer),
                MaskGuid = Guid.TryParse(SerializeMask(document, layer), out var maskGuid) ? maskGuid : Guid.Empty,
                LayerType = layer.LayerType,
                Node = SerializeLayer(document, layer),
                IsHidden = layer.IsHidden,
                ID = layer.HistoryId
            };

            return result;
        }

        /// <summary>
        /// Создать сериализованное состояние документа
        /// </summary>
        private void CreateSerializedDocumentStateFromParsed(
            ParsedDocumentState parsedDocumentState,
            string pathToStateFile,
            bool doComputeHash = false)
        {
            try
            {
                // Serialize returns the state root and the crop node as a tuple; both are stored
                // only after the optional hash has been computed.
                var (nodeRoot, cropNode) = HistoryLayersParser.Serialize(parsedDocumentState, _result.ImageSize);
                if (doComputeHash)
                {
                    ComputeNodeHash(nodeRoot);
                }

                _result.CropNode = cropNode;
                _result.StateNode = nodeRoot;
                _result.PathToStateFile = pathToStateFile;
            }
            catch (Exception exception)
            {
                // The failure is logged with the file path and swallowed, so the caller gets a
                // result with image size and cached file names but without state node, crop node
                // or path.
                Log.Warning($"Error serializing document history step. File path: {pathToStateFile}. System error: {exception.Message}");
            }
        }

        /// <summary>
        /// Сериализация одного слоя
        /// </summary>
        private DictionaryNode SerializeLayer(IImageDocument document, ILayer layer)
        {
            // Also used for the PreferredCanvasSize string, which is wrapped in braces: width 1024
            // and height 768 give {1024, 768}.
            var preferredCanvasSize = _layersManager.GetPreferredCanvasSize(document);

            // Only a layer disabled by the user is written as not enabled; every other
            // LayerEnabledEnum value counts as enabled.
            var enabled = layer.LayerEnabled != LayerEnabledEnum.DisableByUser;

            var serializeFiltersGroup = new SerializeFiltersGroup(document, preferredCanvasSize);
            var subLayersStates = serializeFiltersGroup.Serialize(layer.FiltersGroup);
            // Files used by the layer's filters are copied from the filter serializer into the
            // shared result.
            _result.CachedFilesNames.AddRange(serializeFiltersGroup.CachedFilesNames);

            var dictionaryNode = new DictionaryNode
            {
                { "Amount", new RealNode(layer.Opacity) },
                { "BlendModeIdentifier", new StringNode(layer.BlendMode.ToString()) },
                { "BlendModeModified", new BooleanNode(layer.IsBlendModeChanged) },
                { "EffectsAmount", new RealNode(layer.FiltersAmount) },
                { "Enabled", new BooleanNode(enabled) },
                { "Hidden", new BooleanNode(layer.IsHidden) },
                { "Identifier", new StringNode(layer.State.ToString()) },
                { "MaskEnabled", new BooleanNode(true) },
                { "LayerUUID", new StringNode(layer.HistoryId.ToString()) },
                { "Name", new StringNode(layer.Name) },
                { "SubLayersStates", subLayersStates },
                { "TextureScaleMode", new IntegerNode(0) },
                { "PreferredCanvasSize", new StringNode($"{{{preferredCanvasSize.Width}, {preferredCanvasSize.Height}}}") }
            };

            if (!string.IsNullOrEmpty(layer.FiltersGroup.Uuid))
            {
                dictionaryNode.Add("PresetUUID", new StringNode(layer.FiltersGroup.Uuid));
            }

            // When no transform matrix is returned, the identity matrix is stored.
            var matrix = _layersManager.GetTransformMatrix(document, layer.ID, true).Result ?? Matrix.Identity;
            // The stored m12 takes the matrix's M21 and m21 takes M12, so the off-diagonal terms
            // are written transposed relative to the WPF Matrix, while tX and tY are its offsets.
            var matrixNode = new DictionaryNode
            {
                { "m11", new RealNode(matrix.M11) },
                { "m12", new RealNode(matrix.M21) },
                { "m21", new RealNode(matrix.M12) },
                { "m22", new RealNode(matrix.M22) },
                { "tX", new RealNode(matrix.OffsetX) },
                { "tY", new RealNode(matrix.OffsetY) },
            };
            dictionaryNode.Add("Transform", matrixNode);

            return dictionaryNode;
        }

        /// <summary>
        /// Computes hash of a node
        /// </summary>
        /// <param name="node">Node</param>
        private void ComputeNodeHash(DictionaryNode node)
        {
            // Only called when doComputeHash is true; otherwise StepHash keeps its default.
            _result.StepHash = NodeSerializer.ComputeNodeHash(node);
        }

        /// <summary>
        /// Получить позицию текущего слоя
        /// </summary>
        private int GetCurrentLayerPosition(IImageDocument document)
        {
            var currentLayer = document.CurrentLayer;
            var layers = document.Layers;
            // For layers hidden, A, B with B current, IndexOf gives 2 and the decrement gives 1,
            // B's index among the serialized visible layers; a current layer not in the list gives
            // -1.
            var result = layers.ToList().IndexOf(currentLayer);

            // First() throws on an empty layer list, so the document must have at least one layer.
            if (layers.First().IsHidden)
            {
                result--;
            }

            return result;
        }

        /// <summary>
        /// Serialize image mask.
        /// Also saves mask to the cache file.
        /// </summary>
        /// <param name="document">Document.</param>
        /// <param name="layer">Layer.</param>
        private string SerializeMask(IImageDocument document, ILayer layer)
        {
            if (layer.Mask == null)
            {
                return null;
            }

            // The mask's cache file is recorded, then refreshed through MasksService before its
            // name is returned.
            var nameFile = document.CacheManager.GetMaskCachedFile(layer.MaskState);
            _result.CachedFilesNames.Add(nameFile);

            document.MasksService.MaskCacheUpdate(document, layer.ID);
            // Only the name without folder or extension is returned; SerializeToLayerInfo keeps it
            // only if it parses as a Guid.
            return Path.GetFileNameWithoutExtension(nameFile);
        }

        /// <summary>
        /// Сериализация ключа для файла истории слоя
        /// </summary>
        private string SerializeHistoryTexturePath(ILayer layer)
        {
            if (layer.LayerType == LayerTypeEnum.Adjustment)
            {
                return null;
            }

            if (!layer.IsOriginalTextureModyfied)
            {
                return null;
            }

            // A modified texture is referenced by its file name without folder, while the full
            // path goes to CachedFilesNames.
            var nameFile = layer.CacheNameImageFile;
            _result.CachedFilesNames.Add(nameFile);
            return Path.GetFileName(nameFile);
        }

        /// <summary>
        /// Serialize image path
        /// </summary>
        /// <param name="cacheManager">Cache manager</param>
        /// <param name="layer">Layer</param>
        /// <returns>A key into the cached file</returns>
        private string SerializeImagePath(ICacheManager cacheManager, ILayer layer)
        {
            if (layer.LayerType == LayerTypeEnum.Adjustment)
            {
                return null;
            }

            if (layer.IsOriginalTextureModyfied)
            {
                return null;
            }

            if (layer.IsBaseLayer)
            {
                // Only base layers set OriginalFileName; if several are serialized, the last one
                // wins.
                _result.OriginalFileName = layer.CacheNameImageFile;
            }

            _result.CachedFilesNames.Add(layer.CacheNameImageFile);
            // The full cache path is recorded, while the plist gets the key the cache manager
            // produces for it.
            return cacheManager.SerializeCacheName(layer.CacheNameImageFile);
        }

        #region Fields

        /// <summary>
        /// Replaced at the start of each SerializeDocumentState call and written by the
        /// serialization helpers.
        /// </summary>
        private SerializedDocumentState _result;
        private readonly ILayersManager _layersManager;

        #endregion
    }
}
