/*
 * Reads crop settings from a property-list dictionary, given either as a dictionary node or as a
 * string parsed into one, by walking its entries and picking out values by exact key. The size
 * readers keep only the crop-rectangle or the image-size dimensions. TryParse gathers rectangle
 * size, position, image size and rotation and passes them to GetCropAdjustment, which converts
 * angle and location through CropDataConverter and derives the crop center. ChangeCropCanvasSize
 * rescales an existing adjustment to a new canvas. Every value read is truncated to whole pixels
 * except the rotation, which stays a double.
 */
using PListNet.Nodes;
using System.Collections.Generic;
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;

namespace Common.Core.Models
{
    public static class CropHelper
    {
        /// <summary>
        /// A null or empty string returns false with an empty size. Otherwise the string is parsed
        /// and handed to the dictionary overload, so a root that is not a dictionary node becomes
        /// null through the as cast and also yields false.
        /// </summary>
        public static bool TryGetSize(string cropInfo, out Size size)
        {
            if (string.IsNullOrEmpty(cropInfo))
            {
                size = new Size();
                return false;
            }
            return TryGetSize(PListHelper.LoadNodeFromString(cropInfo) as DictionaryNode, out size);
        }

        public static bool TryGetSize(DictionaryNode cropNode, out Size size)
        {
            size = new Size();
            if (cropNode == null)
                return false;

            // Entries with other keys are skipped. A key missing from the dictionary leaves that
            // dimension at 0 and the method still returns true, so true means only that a
            // dictionary was given.
            foreach (KeyValuePair<string, PListNet.PNode> keyedPNode in cropNode)
            {
                string key = keyedPNode.Key;
                if (key != null)
                {
                    switch (key)
                    {
                        case "cropRectHeight":
                            // The int cast truncates toward zero, so a stored 599.8 gives a height
                            // of 599.
                            size.Height = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "cropRectWidht":
                            size.Width = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        default:
                            continue;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same walk as TryGetSize, but over the image-size keys instead of the crop-rectangle
        /// keys.
        /// </summary>
        public static bool TryGetImageSize(DictionaryNode cropNode, out Size size)
        {
            size = new Size();
            if (cropNode == null)
                return false;

            foreach (KeyValuePair<string, PListNet.PNode> keyedPNode in cropNode)
            {
                string key = keyedPNode.Key;
                if (key != null)
                {
                    switch (key)
                    {
                        case "imageSizeHeight":
                            size.Height = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "imageSizeWidht":
                            size.Width = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        default:
                            continue;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// As with the string TryGetSize, null or empty input, or a parsed root that is not a
        /// dictionary, leaves cropAdjustment null and returns false.
        /// </summary>
        public static bool TryParse(string cropInfo, out ICropAdjustment cropAdjustment)
        {
            if (string.IsNullOrEmpty(cropInfo))
            {
                cropAdjustment = null;
                return false;
            }     
            return TryParse(PListHelper.LoadNodeFromString(cropInfo) as DictionaryNode, out cropAdjustment);
        }

        public static bool TryParse(DictionaryNode cropNode, out ICropAdjustment cropAdjustment)
        {
             if (cropNode == null)
            {
                cropAdjustment = null;
                return false;
            }

            // These defaults stand for absent keys: zero sizes, the origin as location and an
            // angle of 0.0. A dictionary with none of the keys therefore still produces an
            // adjustment and returns true.
            Size initialSize = new Size();
            Point location = new Point();
            Size imageSize = new Size();
            double angle = 0.0;

            foreach (KeyValuePair<string, PListNet.PNode> keyedPNode in cropNode)
            {
                string key = keyedPNode.Key;
                if (key != null)
                {
                    switch (key)
                    {
                        // Aspect-ratio entries are recognised but not read into the adjustment.
                        case "aspectRatioHeight":
                            continue;
                        case "aspectRatioWidht":
                            continue;
                        case "cropRectHeight":
                            initialSize.Height = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "cropRectWidht":
                            initialSize.Width = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "cropRectX":
                            location.X = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "cropRectY":
                            location.Y = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "imageSizeHeight":
                            imageSize.Height = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "imageSizeWidht":
                            imageSize.Width = (int)(keyedPNode.Value as RealNode).Value;
                            continue;
                        case "rotation":
                            // Unlike the other values, the rotation is kept as a double without
                            // truncation.
                            angle = (keyedPNode.Value as RealNode).Value;
                            continue;
                        default:
                            continue;
                    }
                }             
            }

            cropAdjustment = GetCropAdjustment(initialSize, location, imageSize, angle);

            return true;
        }

        /// <summary>
        /// Scales the crop size, location and center by the ratio of new to old canvas per axis; the
        /// angle is copied unchanged. An empty old or new size returns null, which also avoids
        /// dividing by zero.
        /// </summary>
        public static ICropAdjustment ChangeCropCanvasSize(ICropAdjustment cropAdjustment, Size oldSize, Size newSize)
        {
            if (cropAdjustment == null || oldSize.IsEmpty || newSize.IsEmpty)
                return null;

            // Each axis is scaled on its own. For example, old 1000x500 and new 500x250 give 0.5
            // on both axes, and a crop width of 301 becomes 150.5, which Math.Round, rounding
            // midpoints to even, turns into 150.
            double multiWidth = (double)newSize.Width / oldSize.Width;
            double multiHeight = (double)newSize.Height / oldSize.Height;
            Size cropSize = new Size((int)System.Math.Round(cropAdjustment.CropSize.Width * multiWidth), (int)System.Math.Round(cropAdjustment.CropSize.Height * multiHeight));
            Point cropLocation = new Point((int)System.Math.Round(cropAdjustment.CropLocation.X * multiWidth), (int)System.Math.Round(cropAdjustment.CropLocation.Y * multiHeight));
            Point cropCenter = new Point((int)System.Math.Round(cropAdjustment.CropCenter.X * multiWidth), (int)System.Math.Round(cropAdjustment.CropCenter.Y * multiHeight));

            return new CropAdjustment()
            {
                CropAngle = cropAdjustment.CropAngle,
                CropLocation = cropLocation,
                CropSize = cropSize,
                CropCenter = cropCenter
            };
        }

        /// <summary>
        /// The location is converted from the raw document angle together with the crop and image
        /// sizes. The center is then computed from the converted location, so that step must come
        /// second. The crop size passes through unchanged.
        /// </summary>
        private static CropAdjustment GetCropAdjustment(Size cropSize, Point cropLocation, Size imageSize, double cropAngle)
        {
            double convertedCropAngle = Common.Infrastructure.Common.Document.CropDataConverter.AngleConvertFromDocument(cropAngle);        
            Point convertedCropLocation = Infrastructure.Common.Document.CropDataConverter.CropLocationFromDocument(cropAngle, cropLocation, imageSize, cropSize);
            Point cropCenter = Infrastructure.Common.Document.CropDataConverter.GetCenterCrop(cropSize, convertedCropLocation);
            
            return new CropAdjustment()
            {
                CropAngle = convertedCropAngle,
                CropLocation = convertedCropLocation,
                CropSize = cropSize,
                CropCenter = cropCenter
            };       
        }      
    }
}//end namespace Common.Core.Models
