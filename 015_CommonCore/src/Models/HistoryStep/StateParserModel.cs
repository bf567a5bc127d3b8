/*
 * Reads document-level settings from a history plist root dictionary: orientation, preferred
 * canvas size, crop description and crop image size. Each method is independent and needs only the
 * root node.
 */
using System;
using System.Drawing;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using MiplWrapper;
using PListNet.Nodes;


namespace Common.Core.Models.HistoryStep
{
    public class StateParserModel
    {
        public ImageOrientationEnum GetImageOrientation(DictionaryNode rootNode)
        {
            // A stored value outside ImageOrientationEnum falls back to ORIENT_TOPLEFT.
            var orientation = (int)PListParseHelper.GetValueLongNode(rootNode, "kMPHistoryDictionaryOrientationKey");
            if (Enum.IsDefined(typeof(ImageOrientationEnum), orientation))
            {
                return (ImageOrientationEnum)orientation;
            }
            return ImageOrientationEnum.ORIENT_TOPLEFT;
        }

        /// <summary>
        /// Only the first "Layers" entry is read. The result is Size.Empty when the array is
        /// missing or empty, or when its first entry is not a dictionary.
        /// </summary>
        public Size GetPreferredCanvasSize(DictionaryNode rootNode)
        {
            Size preferredCanvasSize = Size.Empty;
            ArrayNode layersNode = PListParseHelper.GetArrayNode(rootNode, "Layers");
            if (layersNode?.Count > 0)
            {
                object rasterNode = layersNode[0];
                var dictNode = rasterNode as DictionaryNode;
                if (dictNode != null)
                {
                    preferredCanvasSize = CommonHelper.ParseSizeFromString(
                        PListParseHelper.GetValueStringNode(dictNode, "PreferredCanvasSize"));
                }
            }

            return preferredCanvasSize;
        }

        public ICropAdjustment GetCropDescription(DictionaryNode rootNode)
        {
            DictionaryNode cropDescription = PListParseHelper.GetDictionaryNode(rootNode, "CropDescription");
            // The result of TryParse is not checked, so the caller receives whatever was assigned
            // to the out value.
            CropHelper.TryParse(cropDescription, out var cropAdjustment);
            return cropAdjustment;
        }

        public Size GetCropImageSize(DictionaryNode rootNode)
        {
            DictionaryNode cropDescription = PListParseHelper.GetDictionaryNode(rootNode, "CropDescription");
            // As with the crop description, the success flag is ignored and the out value is
            // returned as it was set.
            CropHelper.TryGetImageSize(cropDescription, out var imageSize);
            return imageSize;
        }
    }
}
