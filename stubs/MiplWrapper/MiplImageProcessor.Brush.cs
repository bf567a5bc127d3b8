// Stand-in for the native image engine's render processor, its brush and inpainting part: the
// brush paints a layer's mask in place, so the processor's copies, which share the mask, get the
// strokes as the engine's copies do; the area painted is kept until it is read for a render; an
// erase fills the masked pixels of a layer with the mean colour of the others (no real
// inpainting).
using System;
using System.Collections.Generic;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;

namespace MiplWrapper
{
    public partial class MiplImageProcessor
    {
        private readonly Dictionary<uint, Rectangle> _updateRects = new Dictionary<uint, Rectangle>();
        private ImageProcessorSettingsWrapper _lastRenderSettings;

        public MiplBrushController CreateBrushController(uint id)
        {
            return new MiplBrushController(this, id);
        }

        /// <summary>
        /// The part of the layer's mask painted since the last call, in canvas pixels; empty when
        /// nothing was painted.
        /// </summary>
        public Rectangle GetUpdateRect(uint id)
        {
            _updateRects.TryGetValue(id, out var rect);
            _updateRects.Remove(id);
            return rect;
        }

        /// <summary>
        /// The layer's image with the pixels its mask covers (grey of half or more) filled with
        /// the mean colour of the pixels it leaves; null for a layer without an image.
        /// </summary>
        public IMiplImage Erase(uint id, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate progress)
        {
            var image = _nodes.TryGetValue(id, out var node) ? node.Image ?? node.Context : null;
            if (image == null)
            {
                return null;
            }

            var result = image.Crop(new Rectangle(Point.Empty, image.Size));
            var mask = node.Mask?.Resize(image.Size);
            if (mask != null)
            {
                var sum = new long[4];
                long count = 0;
                for (int i = 0; i < result.Pixels.Length; i += 4)
                {
                    if (mask.Pixels[i] < 128)
                    {
                        for (int c = 0; c < 4; c++)
                        {
                            sum[c] += result.Pixels[i + c];
                        }
                        count++;
                    }
                }

                for (int i = 0; i < result.Pixels.Length && count > 0; i += 4)
                {
                    if (mask.Pixels[i] >= 128)
                    {
                        for (int c = 0; c < 4; c++)
                        {
                            result.Pixels[i + c] = (byte)(sum[c] / count);
                        }
                    }
                }
            }

            progress?.Invoke(100);
            return ToImage(result);
        }

        /// <summary>
        /// The layer's mask to paint, made empty (grey 0) at the canvas size when the layer has
        /// none and it is to be made; null for an unknown layer.
        /// </summary>
        internal PixelBuffer GetPaintMask(uint id, bool isMake = true)
        {
            if (!_nodes.TryGetValue(id, out var node))
            {
                return null;
            }

            return node.Mask ?? (isMake ? node.Mask = PixelBuffer.Create(CanvasSize, 0, 255) : null);
        }

        /// <summary>
        /// Puts back a mask the brush kept, whole, in place for the copies; for none, the copies'
        /// mask lets the whole layer through and this processor's layer has none again.
        /// </summary>
        internal void RestoreMask(uint id, PixelBuffer mask)
        {
            if (!_nodes.TryGetValue(id, out var node) || node.Mask == null)
            {
                return;
            }

            if (mask != null && node.Mask.Size == mask.Size)
            {
                Buffer.BlockCopy(mask.Pixels, 0, node.Mask.Pixels, 0, mask.Pixels.Length);
            }
            else
            {
                Buffer.BlockCopy(PixelBuffer.Create(node.Mask.Size, 255, 255).Pixels, 0, node.Mask.Pixels, 0, node.Mask.Pixels.Length);
                node.Mask = mask;
            }

            MaskPainted(id, new Rectangle(Point.Empty, CanvasSize));
        }

        internal void MaskPainted(uint id, Rectangle rect)
        {
            _updateRects.TryGetValue(id, out var painted);
            _updateRects[id] = painted.IsEmpty ? rect : Rectangle.Union(painted, rect);
            _lastResult = null;
        }

        /// <summary>
        /// The view the processor rendered last (its region of the canvas, and the size it was
        /// drawn at), against which the brush reads its points; the whole canvas at its size
        /// before any render.
        /// </summary>
        internal Rectangle GetViewRegion(out Size viewSize)
        {
            var roi = _lastRenderSettings?.ProcessingROI ?? Rectangle.Empty;
            roi = roi.IsEmpty ? new Rectangle(Point.Empty, CanvasSize) : roi;
            var size = _lastRenderSettings?.ProcessingSize ?? Size.Empty;
            viewSize = size.IsEmpty ? roi.Size : size;
            return roi;
        }
    }
}
