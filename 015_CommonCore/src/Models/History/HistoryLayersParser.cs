/*
 * Converts between a history PList dictionary and a ParsedDocumentState in both directions.
 * Deserialize reads orientation, crop and active index through StateParserModel. It then turns the
 * optional hidden initial layer and each entry of the "Layers" array into HistoryLayerInfo
 * objects, classing each as an image or adjustment layer. Serialize writes the state back by
 * reusing the dictionary each HistoryLayerInfo kept from parsing and adding only keys it lacks. It
 * also returns the crop description as a separate tuple item. The three key constants are shared
 * by both directions, so the key read while parsing is the same key checked before writing.
 */
namespace Common.Core.Models.History
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;

    using Common.Core.DataModels.History;
    using Common.Core.Helpers;
    using Common.Core.Helpers.Files;
    using Common.Core.Interfaces;
    using Common.Core.Models.HistoryStep;
    using Common.Infrastructure.Common;
    using Common.Infrastructure.Common.Document;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Extensions;

    using MiplWrapper;

    using PListNet;
    using PListNet.Nodes;

    /// <summary>
    /// Changes document layers according to history XMLs.
    /// </summary>
    public static class HistoryLayersParser
    {
        #region Fields

        /// <summary>
        /// Holds a mask file name; only its name part, without extension, is parsed as the mask
        /// Guid.
        /// </summary>
        private const string HistoryMaskNameString = "HistoryMaskName";

        private const string TexturePathString = "TexturePath";

        private const string HistoryTextureNameString = "HistoryTextureName";

        #endregion

        #region Public Methods

        /// <summary>
        /// Deserializes passed PList root node into history layers informaion object.
        /// </summary>
        /// <param name="rootNode">PList root node.</param>
        /// <returns>Parsed document state.</returns>
        public static ParsedDocumentState Deserialize(DictionaryNode rootNode)
        {
            return ParseState(rootNode);
        }

        /// <summary>
        /// Serializes history layers info object to PList dictionary.
        /// </summary>
        /// <param name="parsedDocumentState">History state model.</param>
        /// <param name="imageSize">Size after layers merge.</param>
        /// <returns>Tuple containing PList nodes dictionaries.</returns>
        public static (DictionaryNode rootNode, DictionaryNode cropDescription) Serialize(ParsedDocumentState parsedDocumentState, Size imageSize)
        {
            var layers = new ArrayNode();
            
            // ActiveLayerIndex and CreationInfo are written for every state; the remaining keys
            // are added only when their source data exists.
            var rootNode = new DictionaryNode()
            {
                { "ActiveLayerIndex", new IntegerNode(parsedDocumentState.CurrentLayerPos) },
                { "CreationInfo", PListHelper.CreationInfo() }
            };

            if (parsedDocumentState.Layers != null)
            {
                // When the first layer is hidden, its node is also written under
                // InitialLayerDictionary. The loop below still serializes every layer, the first
                // included, and SerializeLayer returns the layer's stored node, so both entries
                // refer to the same DictionaryNode object.
                DictionaryNode firstLayer = SerializeInitialLayer(parsedDocumentState);

                if (firstLayer != null)
                {
                    rootNode.Add("InitialLayerDictionary", firstLayer);
                }

                foreach (HistoryLayerInfo historyLayer in parsedDocumentState.Layers)
                {
                    layers.Add(SerializeLayer(historyLayer));
                }

                rootNode.Add("Layers", layers);
            }

            // Computed against imageSize, the size after layers are merged. It is null when the
            // state has no crop; the key is then left out and the tuple's second item is null.
            var cropDescription = SerializeCropDescription(parsedDocumentState.CropAdjustment, imageSize);

            if (cropDescription != null)
            {
                rootNode.Add("CropDescription", cropDescription);
            }

            // Top-left orientation yields null, so the key is written only for other orientations.
            var imageOrientation = SerializeImageOrientation(parsedDocumentState.ImageOrientation);

            if (imageOrientation != null)
            {
                rootNode.Add("kMPHistoryDictionaryOrientationKey", imageOrientation);
            }

            return (rootNode, cropDescription);
        }

        /// <summary>
        /// Fills the state in an order that later steps rely on. PreferredStateCanvasSize is set as
        /// a side effect while the first Layers entry is parsed, so PreferredCropImageSize can only
        /// be chosen after the loop.
        /// </summary>
        private static ParsedDocumentState ParseState(DictionaryNode rootNode)
        {
            var stateParser = new StateParserModel();
            var parsedDocumentState = new ParsedDocumentState();

            parsedDocumentState.ImageOrientation = stateParser.GetImageOrientation(rootNode);
            parsedDocumentState.CropAdjustment = stateParser.GetCropDescription(rootNode);
            parsedDocumentState.CurrentLayerPos = (int)rootNode.GetValueLongNode("ActiveLayerIndex");

            var historyLayers = new List<HistoryLayerInfo>();

            // initial layer
            DictionaryNode initialLayerNode = rootNode.GetDictionaryNode("InitialLayerDictionary");
            // The initial layer is kept only when its Hidden flag is true. A visible one is
            // dropped, and the result then starts with the first Layers entry.
            if (initialLayerNode != null)
            {
                // initial adjustment layer
                bool isHidden = initialLayerNode.GetValueBooleanNode("Hidden");

                if (isHidden)
                {
                    historyLayers.Add(GetHistoryLayerInfo(parsedDocumentState, initialLayerNode));
                }
            }

            // layers
            ArrayNode layersArray = rootNode.GetArrayNode("Layers");

            if (layersArray != null)
            {
                for (int i = 0; i < layersArray.Count; i++)
                {
                    // Each array element must be a dictionary; any other node type makes the cast
                    // throw InvalidCastException. Index 0 is the original layer: it is always
                    // typed as an image and supplies the canvas size.
                    DictionaryNode layerNode = (DictionaryNode) layersArray[i];
                    bool isOriginalLayer = i == 0;

                    historyLayers.Add(GetHistoryLayerInfo(parsedDocumentState, layerNode, isOriginalLayer));
                }
            }

            parsedDocumentState.Layers = historyLayers;
            // Example: if the first layer's PreferredCanvasSize parses to a non-empty size, that
            // size is used. If it parses empty, or there were no layers, the crop image size from
            // the root node is used instead.
            parsedDocumentState.PreferredCropImageSize = parsedDocumentState.PreferredStateCanvasSize.IsEmpty
                ? stateParser.GetCropImageSize(rootNode)
                : parsedDocumentState.PreferredStateCanvasSize;
            return parsedDocumentState;
        }

        /// <summary>
        /// Builds one layer description. isOriginalLayer forces the Image type and makes this layer
        /// the source of PreferredStateCanvasSize on the shared state. LayerUUID maps to ID and
        /// Identifier maps to State; values that do not parse as Guids leave those properties at
        /// their defaults.
        /// </summary>
        private static HistoryLayerInfo GetHistoryLayerInfo(ParsedDocumentState parsedDocumentState, DictionaryNode layerNode, bool isOriginalLayer = false)
        {
            HistoryLayerInfo result = new HistoryLayerInfo();

            result.Node = layerNode;
            result.TexturePath = layerNode.GetValueStringNode(TexturePathString);
            result.HistoryTextureName = layerNode.GetValueStringNode(HistoryTextureNameString);
            // Example: a non-original layer with no TexturePath and no HistoryTextureName becomes
            // Adjustment. A layer with either name present, or the entry at index 0 of Layers,
            // becomes Image.
            result.LayerType = string.IsNullOrEmpty(result.TexturePath)
                && string.IsNullOrEmpty(result.HistoryTextureName) && !isOriginalLayer
                    ? LayerTypeEnum.Adjustment
                    : LayerTypeEnum.Image;

            string preferredCanvasSize = layerNode.GetValueStringNode("PreferredCanvasSize");

            if (isOriginalLayer)
            {
                parsedDocumentState.PreferredStateCanvasSize = CommonHelper.ParseSizeFromString(preferredCanvasSize);
            }

            string maskNode = layerNode.GetValueStringNode(HistoryMaskNameString);
            // Only the file name part is parsed, so a Guid followed by an extension yields that
            // Guid; anything else leaves MaskGuid unset.
            if (!string.IsNullOrEmpty(maskNode) && Guid.TryParse(Path.GetFileNameWithoutExtension(maskNode), out Guid maskGuid))
            {
                result.MaskGuid = maskGuid;
            }

            if (Guid.TryParse(layerNode.GetValueStringNode("LayerUUID"), out Guid id))
            {
                result.ID = id;
            }

            if (Guid.TryParse(layerNode.GetValueStringNode("Identifier"), out Guid state))
            {
                result.State = state;
            }

            return result;
        }

        /// <summary>
        /// Returns the first layer's node only when that layer is hidden. It is written with
        /// isInitialLayer, so TexturePath is not added. Otherwise it returns null and Serialize
        /// omits the key.
        /// </summary>
        private static DictionaryNode SerializeInitialLayer(ParsedDocumentState parsedDocumentState)
        {
            if (parsedDocumentState == null)
            {
                throw new ArgumentNullException(nameof(parsedDocumentState));
            }

            HistoryLayerInfo firstHistoryLayer = parsedDocumentState.Layers?.FirstOrDefault();
            if (firstHistoryLayer != null && firstHistoryLayer.IsHidden)
            {
                return SerializeLayer(firstHistoryLayer, true);
            }

            return null;
        }

        private static IntegerNode SerializeImageOrientation(ImageOrientationEnum imageOrientation)
        {
            if (imageOrientation == ImageOrientationEnum.ORIENT_TOPLEFT)
            {
                return null;
            }

            return new IntegerNode((long)imageOrientation);
        }

        /// <summary>
        /// Rotation and the crop origin are converted to document form through CropDataConverter;
        /// the origin depends on the angle, the image size and the crop size. Aspect ratio and
        /// guides type are always written as 0.
        /// </summary>
        private static DictionaryNode SerializeCropDescription(ICropAdjustment cropAdjustment, Size imageSize)
        {
            if (cropAdjustment == null)
            {
                return null;
            }

            var angle = CropDataConverter.AngleConvertToDocument(cropAdjustment.CropAngle);
            Point location = CropDataConverter.CropLocationToDocument(cropAdjustment.CropAngle, cropAdjustment.CropLocation, imageSize, cropAdjustment.CropSize);

            return new DictionaryNode()
            {
                { "aspectRatioHeight", new RealNode(0) },
                { "aspectRatioWidht", new RealNode(0) },
                { "cropRectHeight", new RealNode(cropAdjustment.CropSize.Height) },
                { "cropRectWidht", new RealNode(cropAdjustment.CropSize.Width) },
                { "cropRectX", new RealNode(location.X) },
                { "cropRectY", new RealNode(location.Y) },
                { "guidesType", new RealNode(0) },
                { "imageSizeHeight", new RealNode(imageSize.Height) },
                { "imageSizeWidht", new RealNode(imageSize.Width) },
                { "rotation", new RealNode(angle) }
            };
        }

        /// <summary>
        /// Mutates and returns the dictionary stored on the layer during parsing, so keys read from
        /// history keep their values and any other keys pass through unchanged. The mask, texture
        /// path and history texture name are each added only when non-empty and missing. The
        /// texture path is never added for the initial layer.
        /// </summary>
        private static DictionaryNode SerializeLayer(HistoryLayerInfo layerInfo, bool isInitialLayer = false)
        {
            DictionaryNode dictionary = layerInfo.Node;

            string maskName = layerInfo.MaskGuid.ToString();
            if (!string.IsNullOrEmpty(maskName) && !dictionary.ContainsKey(HistoryMaskNameString))
            {
                dictionary.Add(HistoryMaskNameString, new StringNode(maskName));
            }

            if (!string.IsNullOrEmpty(layerInfo.TexturePath) && !isInitialLayer && !dictionary.ContainsKey(TexturePathString))
            {
                dictionary.Add(TexturePathString, new StringNode(layerInfo.TexturePath));
            }

            if (!string.IsNullOrEmpty(layerInfo.HistoryTextureName) && !dictionary.ContainsKey(HistoryTextureNameString))
            {
                dictionary.Add(HistoryTextureNameString, new StringNode(layerInfo.HistoryTextureName));
            }

            return dictionary;
        }

        #endregion
    }
}
