/*
 * Applies parsed history layers to a live image document through the injected
 * ICommonLayersManager, which performs every structural change. AddLayer creates a missing layer
 * after a given layer id: either an adjustment layer, or an image layer loaded from the document's
 * cache. SetLayerValues and SetLayerMask then bring an existing layer's properties and mask in
 * line with its history dictionary, changing only what differs. DeleteWasteLayers removes document
 * layers that no history layer matches. GetActiveLayer and CheckLayerPos translate history
 * positions into document positions, shifting by one when the document's first layer is hidden.
 */
namespace Common.Core.Models.History
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Media;

    using Common.Core.DataModels;
    using Common.Core.DataModels.History;
    using Common.Core.DataModels.Parameters;
    using Common.Core.Exceptions;
    using Common.Core.Helpers;
    using Common.Core.Helpers.Files;
    using Common.Core.Interfaces;
    using Common.Files.Helpers;
    using Common.Infrastructure;
    using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
    using Common.Infrastructure.Common;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Extensions;
    using Common.Infrastructure.Logics;

    using MiplWrapper;

    using PListNet;
    using PListNet.Nodes;

    using Unity;

    using Size = System.Drawing.Size;

    #endregion

    /// <summary>
    /// Class LayerParserModel.
    /// </summary>
    internal class LayerParserModel
    {
        #region Fields

        private readonly ICommonLayersManager _layersManager;

        /// <summary>
        /// Used only when a Transform entry is applied in SetLayerValues.
        /// </summary>
        private readonly Size _preferredStateCanvasSize;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerParserModel"/> class.
        /// </summary>
        /// <param name="layersManager">The layer manager</param>
        /// <param name="preferredStateCanvasSize">The preferred state canvas size.</param>
        public LayerParserModel(ICommonLayersManager layersManager, Size preferredStateCanvasSize)
        {
            this._layersManager = layersManager.OrThrowIfNull(nameof(layersManager));

            this._preferredStateCanvasSize = preferredStateCanvasSize;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="deserializeSpecific">The deserialize specific object</param>
        /// <param name="historyLayer">History layer object</param>
        /// <param name="layerPreviousID">The layer previous identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Result enum</returns>
        public DocumentErrorsEnum AddLayer<T>(T document, IDeserializeSpecific<T> deserializeSpecific, HistoryLayerInfo historyLayer, uint layerPreviousID, CancellationToken cancellationToken) where T : IImageDocument
        {
            // no need to change file if list is empty
            if (document.Layers.Count == 0)
            {
                // An empty document has no layer to insert after, so this is reported as a parsing
                // error and nothing is added.
                return DocumentErrorsEnum.ParsingError;
            }

            ILayer layer = null;

            // Adjustment layers carry no pixels and need only the history id. When the manager
            // returns null, no id is set but the method still reports OK.
            if (historyLayer.LayerType == LayerTypeEnum.Adjustment)
            {
                layer = this._layersManager.AddAdjustmentLayerAfterLayer(document, layerPreviousID, cancellationToken);

                if (layer != null)
                {
                    ((Layer)layer).SetHistoryId(historyLayer.ID);
                }
            }
            else
            {
                // The image source is looked up first with TexturePath as a cache key. If that
                // gives no path, HistoryTextureName is used as a resource name.
                string tempFileName = string.Empty;
                if (!string.IsNullOrEmpty(historyLayer.TexturePath))
                {
                    tempFileName = document.CacheManager.GetPathFileByKey(historyLayer.TexturePath);
                }

                if (string.IsNullOrEmpty(tempFileName))
                {
                    tempFileName = document.CacheManager.GetFullPathToResource(historyLayer.HistoryTextureName);
                }
                
                // When raw loading is not permitted, raw files are refused with PermissionRawError
                // before any image data is read.
                if (!this.ValidateRaw(tempFileName))
                {
                    return DocumentErrorsEnum.PermissionRawError;
                }

                IMiplImage image = this.LoadImage(document, deserializeSpecific, tempFileName, cancellationToken);

                // A missing image raises an exception rather than returning a result code. Its
                // message carries both source names so the failing lookup can be traced.
                if (image == null)
                {
                    throw this.CreateException(tempFileName, historyLayer.TexturePath, historyLayer.HistoryTextureName);
                }

                // The new layer takes the file name as its name and the full path as its source.
                // It is placed after layerPreviousID and keeps the history ID used later for
                // matching.
                AddImageLayerParameters imageLayerParameters =
                    new AddImageLayerParameters(image, Path.GetFileName(tempFileName), tempFileName, layerPreviousID, historyLayer.ID);

                // add layer
                layer = this._layersManager.AddImageLayerAfterLayer(document, imageLayerParameters, cancellationToken);

                // A layer whose history names a history texture is flagged as having a modified
                // original texture.
                if (!string.IsNullOrEmpty(historyLayer.HistoryTextureName))
                {
                    ((Layer)layer).SetLayerOriginalTextureModyfied();
                }
            }

            return DocumentErrorsEnum.OK;
        }

        /// <summary>
        /// Sets the layer mask.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layerNode">The layer node.</param>
        /// <param name="layer">The layer.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public void SetLayerMask<T>(T document, DictionaryNode layerNode, ILayout layer, CancellationToken cancellationToken) where T : IImageDocument
        {
            // No mask name: any existing mask is removed and the mask state is reset to
            // Guid.Empty. A name whose file part parses to the layer's current MaskState: nothing
            // changes. A different Guid: the mask bytes are fetched from the cache resources and
            // the new state is recorded. A name that is not a Guid leaves the mask null.
            string maskNode = layerNode.GetValueStringNode("HistoryMaskName");
            if (string.IsNullOrEmpty(maskNode))
            {
                if (layer.Mask != null)
                {
                    this._layersManager.SetMask(document, layer, null);
                    ((Layer)layer).SetMaskStateFromHistory(Guid.Empty);
                }

                return;
            }

            List<byte> mask = null;

            if (Guid.TryParse(Path.GetFileNameWithoutExtension(maskNode), out var maskState))
            {
                // The mask is reloaded only when the state differs. When it matches, the current
                // mask is kept and nothing more is done.
                if (!layer.MaskState.Equals(maskState))
                {
                    mask = document.CacheManager.GetMaskFromResources(maskState, cancellationToken);
                }
                else
                {
                    return;
                }

                ((Layer)layer).SetMaskStateFromHistory(maskState);
            }

            // Example: a non-Guid name on a layer without a mask returns here. On a layer that has
            // a mask, SetMask is called with null and removes it. A null fetch result behaves the
            // same way.
            if (mask == null && layer.Mask == null)
            {
                return;
            }

            this._layersManager.SetMask(document, layer, mask);
        }

        /// <summary>
        /// Deletes the waste layers.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="historyLayers">The history layers.</param>
        public void DeleteWasteLayers<T>(T document, List<HistoryLayerInfo> historyLayers) where T : IImageDocument
        {
            // get all layers
            List<ILayer> layers = document.Layers.ToList();

            // start from second layer
            // base layers should not be deleted
            int index = (layers.Count > 0 && layers[0].IsHidden) ? 2 : 1;

            // check that layers must be removed
            for (int i = index; i < layers.Count; i++)
            {
                // try to find layer with the same id
                HistoryLayerInfo historyLayer =
                    historyLayers.FirstOrDefault(x => x.State == layers[i].State || x.ID == layers[i].HistoryId);

                // A layer survives if any history layer matches either its State or its HistoryId.
                // The loop walks a copy taken before any removal, so deleting from the document
                // does not shift its indices. With a hidden first layer, positions 0 and 1 are
                // both skipped.
                if (historyLayer == null)
                {
                    // remove current layer
                    this.DeleteLayer(document, layers[i]);
                }
            }
        }

        /// <summary>
        /// Gets the active layer.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layerPos">The layer position.</param>
        /// <returns>ILayer.</returns>
        public ILayer GetActiveLayer<T>(T document, int layerPos) where T : IImageDocument
        {
            // Returns null only for a null or empty document; otherwise some layer is always
            // returned.
            ILayer result = null;

            int index = layerPos;

            List<ILayer> layers = document?.Layers.ToList();
            if (layers != null && layers.Any())
            {
                // first layer hidden.. Move to the next layer
                if (layers.First().IsHidden)
                {
                    // The position is shifted by one when the first document layer is hidden.
                    // Example: layerPos 0 with a hidden first layer selects layers[1]. layerPos 5
                    // in a three-layer document is out of range and falls back to the first layer.
                    index++;
                }

                result = layers.First();

                // set actile layer
                if (index >= 0 && index < layers.Count)
                {
                    result = layers[index];
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the layer position.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="currentLayer">The current layer.</param>
        /// <param name="layerHistoryPos">The layer position in history.</param>
        public void CheckLayerPos<T>(T document, ILayer currentLayer, int layerHistoryPos) where T : IImageDocument
        {
            // Layer position - before
            List<ILayer> layers = document.Layers.ToList();
            // IndexOf gives -1 when currentLayer is not in the list, which counts as a differing
            // position.
            int layerCurrentPos = layers.IndexOf(currentLayer);

            // Out-of-range history positions are ignored. Otherwise the layer is moved relative to
            // whichever layer currently occupies the target position. Example: a layer at index 3
            // with history position 1 in a five-layer list is moved to the ID of layers[1].
            if (layerCurrentPos != layerHistoryPos && layerHistoryPos < layers.Count && layerHistoryPos >= 0)
            {
                this._layersManager.MoveLayer(document, currentLayer.ID, layers[layerHistoryPos].ID);
            }
        }

        /// <summary>
        /// Sets the layer values.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="layerNode">The layer node.</param>
        /// <param name="layer">The layer.</param>
        /// <param name="isFirstLayer">Is first layer flag</param>
        public void SetLayerValues<T>(T document, DictionaryNode layerNode, Layer layer, bool isFirstLayer) where T : IImageDocument
        {
            // Walks the keys in the order the dictionary yields them and calls the manager only
            // when the stored value differs from the layer, so repeated application adds no extra
            // operations. Unknown keys are ignored. Each value is cast to its expected node type,
            // so a mismatched type throws InvalidCastException.
            foreach (KeyValuePair<string, PNode> keyValuePair in layerNode)
            {
                switch (keyValuePair.Key)
                {
                    case "Name":
                        string value = ((StringNode)keyValuePair.Value).Value;

                        // The first layer keeps its current name whatever the history says.
                        if (value != layer.Name && !isFirstLayer)
                        {
                            this._layersManager.SetLayerName(document, layer.ID, value);
                        }

                        break;

                    case "Enabled":
                        bool enabled = ((BooleanNode)keyValuePair.Value).Value;

                        // The step stores "off by the user"; the manager switches it and queues
                        // the engine operation.
                        if (enabled == (layer.LayerEnabled == LayerEnabledEnum.DisableByUser))
                        {
                            // Example: Enabled true on a layer that is DisableByUser calls
                            // ChangeLayerEnabled. Enabled false on a layer in any other state
                            // calls it too. Matching states do nothing.
                            this._layersManager.ChangeLayerEnabled(document, layer.ID);
                        }

                        break;

                    // Hidden is not applied to the layer here.
                    case "Hidden":
                        break;

                    case "EffectsAmount":
                        double effects = ((RealNode)keyValuePair.Value).Value;
                        // Exact floating-point equality decides whether the amount is sent again.
                        // Here continue and break both move on to the next key.
                        if (effects == layer.FiltersAmount)
                        {
                            continue;
                        }

                        this._layersManager.SetFiltersAmount(document, layer.ID, effects);
                        break;

                    case "Amount":
                        double opacity = ((RealNode)keyValuePair.Value).Value;
                        if (opacity == layer.Opacity)
                        {
                            continue;
                        }

                        this._layersManager.SetLayerOpacity(document, layer.ID, opacity);
                        break;

                    case "BlendModeIdentifier":
                        // Blend mode identifiers that do not parse are skipped, leaving the
                        // layer's current mode.
                        MiplBlendMode? mode = MiplBlendMode.TryParse(((StringNode)keyValuePair.Value).Value);
                        if (!mode.HasValue)
                        {
                            continue;
                        }

                        MiplBlendMode? layerMode = layer.BlendMode;
                        if (mode == layerMode)
                        {
                            continue;
                        }

                        this._layersManager.SetLayerBlendMode(document, layer.ID, mode.Value);
                        break;

                    case "BlendModeModified":
                        bool isModified = ((BooleanNode)keyValuePair.Value).Value;

                        // This flag is set on the layer directly, without a manager call.
                        if (isModified != layer.IsBlendModeChanged)
                        {
                            layer.IsBlendModeChanged = isModified;
                        }

                        break;

                    case "Transform":
                        DictionaryNode trnsform = (DictionaryNode)keyValuePair.Value;

                        // Keys missing from Transform keep their identity values. m12 is written
                        // into M21 and m21 into M12, so the stored matrix is read transposed
                        // relative to the Matrix fields; tX and tY become the offsets.
                        Matrix matrix = Matrix.Identity;
                        foreach (KeyValuePair<string, PNode> keyValuePairMatrix in trnsform)
                        {
                            switch (keyValuePairMatrix.Key)
                            {
                                case "m11":
                                    matrix.M11 = ((RealNode)keyValuePairMatrix.Value).Value;
                                    break;
                                case "m12":
                                    matrix.M21 = ((RealNode)keyValuePairMatrix.Value).Value;
                                    break;
                                case "m21":
                                    matrix.M12 = ((RealNode)keyValuePairMatrix.Value).Value;
                                    break;
                                case "m22":
                                    matrix.M22 = ((RealNode)keyValuePairMatrix.Value).Value;
                                    break;
                                case "tX":
                                    matrix.OffsetX = ((RealNode)keyValuePairMatrix.Value).Value;
                                    break;
                                case "tY":
                                    matrix.OffsetY = ((RealNode)keyValuePairMatrix.Value).Value;
                                    break;
                            }
                        }

                        // The matrix is marked as coming from the document. isFirstLayer flags the
                        // original layer, and the constructor's canvas size is passed along.
                        SetTransformMatrixParameters parms = new SetTransformMatrixParameters()
                        {
                            LayerID = layer.ID,
                            Matrix = matrix,
                            IsOriginalLayer = isFirstLayer,
                            TransformFromDoc = true,
                            PreferredCanvasSize = this._preferredStateCanvasSize,
                        };

                        // Set pixel and transform points
                        this._layersManager.SetTransformMatrixFromDocument(document, parms);
                        break;

                    case "LayerUUID":
                        // A missing or unparseable LayerUUID leaves the history id unchanged.
                        if (!Guid.TryParse(((StringNode)keyValuePair.Value)?.Value, out Guid uuid))
                        {
                            continue;
                        }

                        layer.SetHistoryId(uuid);
                        break;

                    case "Identifier":
                        // Identifier is handled the same way but sets the layer's history state.
                        if (Guid.TryParse(((StringNode)keyValuePair.Value)?.Value, out Guid guid))
                        {
                            layer.SetStateFromHistory(guid);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// These setters cast to the concrete Layer, so any other ILayer implementation throws
        /// InvalidCastException.
        /// </summary>
        private void SetLayerIsPresetChange(ILayer layer, bool isPresetChanged)
        {
            ((Layer)layer).IsPresetChanged = isPresetChanged;
        }

        private void SetLayerIsWorkspaceChanged(ILayer layer, bool isWorkspaceChanged)
        {
            ((Layer)layer).IsWorkspaceChanged = isWorkspaceChanged;
        }

        private void SetLayerWorkspaceIdentifier(ILayer layer, string workspaceIdentifier)
        {
            ((Layer)layer).SetWorkspaceId(workspaceIdentifier);
        }

        /// <summary>
        /// Deletes the layer.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="currentLayer">The current layer.</param>
        private void DeleteLayer<T>(T document, ILayer currentLayer) where T : IImageDocument
        {
            this._layersManager.RemoveLayer(document, currentLayer.ID);
        }

        /// <summary>
        /// Loads the image.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="deserializeSpecific">The deserialize specific object</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>MiplImage.</returns>
        private IMiplImage LoadImage<T>(T document, IDeserializeSpecific<T> deserializeSpecific, string fileName, CancellationToken cancellationToken) where T : IImageDocument
        {
            // Compressed data held by the cache is preferred and decoded into a MiplImage, using
            // helpers resolved from the container. Only when the cache has none is the file read
            // through the document-specific loader.
            List<byte> compressData = document.CacheManager.GetCompressData(fileName, cancellationToken);
            return compressData == null
                ? deserializeSpecific.LoadImage(fileName, cancellationToken, -1)
                : new MiplImage(
                    ApplicationEnvironment.IOContainer.Instance.Resolve<IResultFactory>(),
                    ApplicationEnvironment.IOContainer.Instance.Resolve<IConvertImageHelper>(),
                    compressData);
        }

        /// <summary>
        /// Validates the raw.
        /// </summary>
        /// <param name="pathToFile">The path to file.</param>
        /// <returns><c>true</c> if file is not raw, <c>false</c> otherwise.</returns>
        private bool ValidateRaw(string pathToFile)
        {
            string fileExtension = Path.GetExtension(pathToFile);
            // Returns false only when raw loading is not permitted and the lower-cased extension
            // is a raw one.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.LoadRAWImages) &&
                ImageFileTypes.IsRawExtension(fileExtension?.ToLower()))
            {
                return false;
            }

            return true;
        }

        private LoadImageException CreateException(string fileName, string texturePath, string historyTextureName)
        {
            // The message names both history sources, and the resolved file name is passed
            // separately.
            return new LoadImageException(
                $"TexturePath = {texturePath}, HistoryTextureName = {historyTextureName}",
                fileName);
        }

        #endregion
    }
}
