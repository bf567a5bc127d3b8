// Stand-in for the native image engine's render processor: a tree of image and adjustment layers
// with their filters, effect parameter values, masks, crop and orientation. Rendering lays the
// enabled image layers over each other with their opacity and mask (plain blending); filters and
// effects are kept but change no pixels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace MiplWrapper
{
    public partial class MiplImageProcessor
    {
        private static PixelBuffer _copiedMask;

        private readonly IResultFactory _resultFactory;

        private readonly Dictionary<uint, Node> _nodes = new Dictionary<uint, Node>();
        private readonly List<uint> _layers = new List<uint>();
        private PixelBuffer _original;
        private PixelBuffer _lastResult;
        private CropSettingWrapper _crop;
        private Action _updateCallback;

        public MiplImageProcessor(IResultFactory resultFactory)
        {
            _resultFactory = resultFactory;
        }

        public ImageOrientationEnum Orientation { get; private set; } = ImageOrientationEnum.ORIENT_TOPLEFT;

        public OverlayPixelsTypeEnum OverlayPixelsType { get; set; }

        public bool IsShowColdPixels { get; set; }

        public bool IsShowHotPixels { get; set; }

        public uint ShownMaskLayerId { get; set; }

        /// <summary>
        /// The size of the canvas: the original image's, or the first image layer's.
        /// </summary>
        public Size CanvasSize => (_original ?? _layers.Select(x => _nodes[x].Image).FirstOrDefault(x => x != null))?.Size ?? Size.Empty;

        public MiplImageProcessor Copy(IEnumerable<string> droppedEffects = null)
        {
            var dropped = new HashSet<string>(droppedEffects ?? Enumerable.Empty<string>());
            var copy = new MiplImageProcessor(_resultFactory) { _original = _original, _crop = _crop, Orientation = Orientation, OverlayPixelsType = OverlayPixelsType };
            copy._layers.AddRange(_layers);
            foreach (var node in _nodes.Values)
            {
                copy._nodes[node.Id] = node.Copy(dropped);
            }

            return copy;
        }

        public void SetImageAsOriginal(MiplImageData data)
        {
            _original = data?.Pixels;
        }

        public void AddAdjustmentLayer(uint id, uint? afterId)
        {
            InsertLayer(new Node(id, 0), afterId);
        }

        public void AddImageLayer(IMiplImage image, uint id, AddLayerParameters parameters)
        {
            var node = new Node(id, 0) { Image = image?.GetImageData().Pixels, Mapping = parameters?.ImageMappingMode ?? ImageMappingModes.Stretch };
            InsertLayer(node, parameters == null || parameters.LayerAfterId == 0 && !_nodes.ContainsKey(0) ? (uint?)null : parameters.LayerAfterId);
        }

        public void AddFilterLayer(uint parentId, uint id, bool isFirstChild)
        {
            var node = new Node(id, parentId);
            _nodes[id] = node;
            if (_nodes.TryGetValue(parentId, out var parent))
            {
                parent.Children.Insert(isFirstChild ? 0 : parent.Children.Count, id);
            }
        }

        /// <summary>
        /// Removes a layer or a filter with everything under it.
        /// </summary>
        public void RemoveLayer(uint id)
        {
            if (!_nodes.TryGetValue(id, out var node))
            {
                return;
            }

            foreach (var child in node.Children.ToList())
            {
                RemoveLayer(child);
            }

            _nodes.Remove(id);
            _layers.Remove(id);
            if (_nodes.TryGetValue(node.ParentId, out var parent))
            {
                parent.Children.Remove(id);
            }
        }

        public void RemoveAllAboveLayer(uint id)
        {
            var index = _layers.IndexOf(id);
            foreach (var above in _layers.Skip(index + 1).ToList())
            {
                RemoveLayer(above);
            }
        }

        /// <summary>
        /// Puts the layer or filter where the other one is, in the same list.
        /// </summary>
        public void Move(uint id, uint movedOverId)
        {
            var list = GetSiblings(id);
            var target = list.IndexOf(movedOverId);
            if (target < 0 || !list.Remove(id))
            {
                return;
            }

            list.Insert(Math.Min(target, list.Count), id);
        }

        public int GetLayerPosition(uint id)
        {
            return GetSiblings(id).IndexOf(id);
        }

        public uint GetLayerLevel(uint id)
        {
            uint level = 0;
            while (_nodes.TryGetValue(id, out var node) && node.ParentId != 0)
            {
                level++;
                id = node.ParentId;
            }

            return level;
        }

        public void SetLayerEnabled(uint id, bool enabled) => Change(id, x => x.Enabled = enabled);

        public bool IsLayerEnabled(uint id) => _nodes.TryGetValue(id, out var node) && node.Enabled;

        public void SetLayerOpacity(uint id, float opacity) => Change(id, x => x.Opacity = opacity);

        public float GetLayerOpacity(uint id) => _nodes.TryGetValue(id, out var node) ? node.Opacity : 0;

        public void SetBlendMode(uint id, MiplBlendMode blendMode) => Change(id, x => x.BlendMode = blendMode);

        public void SetFiltersAmount(uint id, float amount) => Change(id, x => x.FiltersAmount = amount);

        public void SetImageMappingMode(uint id, ImageMappingModes mode) => Change(id, x => x.Mapping = mode);

        public void SetLayerNeedReblend(uint id) => Change(id, x => x.NeedReblend = true);

        /// <summary>
        /// Reports and clears the mark of a layer changed since it was last blended.
        /// </summary>
        public bool IsLayerNeedBlend(uint id)
        {
            if (!_nodes.TryGetValue(id, out var node) || !node.NeedReblend)
            {
                return false;
            }

            node.NeedReblend = false;
            return true;
        }

        public void AddEffect(uint layerId, uint effectId, string effectName) => Change(layerId, x => x.Effects[effectId] = new Effect(effectName));

        public void RemoveEffect(uint layerId, uint effectId) => Change(layerId, x => x.Effects.Remove(effectId));

        public void SetParameterValue(uint layerId, uint effectId, string name, float value) => ChangeEffect(layerId, effectId, x => x.Values[name] = value);

        public void SetParameterOptionalData(uint layerId, uint effectId, string name, object data) => ChangeEffect(layerId, effectId, x => x.OptionalData[name] = data);

        public void ResetParametersValues(uint filterId)
        {
            Change(filterId, x =>
            {
                foreach (var effect in x.Effects.Values)
                {
                    effect.Values.Clear();
                    effect.OptionalData.Clear();
                }
            });
        }

        /// <summary>
        /// The parameters the effect catalogue describes for the effect added under the id.
        /// </summary>
        public List<IMiplParameter> GetEffectParameters(uint layerId, uint effectId)
        {
            return _nodes.TryGetValue(layerId, out var node) && node.Effects.TryGetValue(effectId, out var effect)
                ? new MiplEffectFactory().GetEffectParameters(effect.Name)
                : null;
        }

        public void SetEffectContext(Dictionary<uint, IMiplImage> images)
        {
            foreach (var pair in images)
            {
                Change(pair.Key, x => x.Context = pair.Value?.GetImageData().Pixels);
            }
        }

        public void CreateMaskWithSize(uint id, float value)
        {
            var gray = (byte)Math.Max(0, Math.Min(255, value * 255));
            Change(id, x => x.Mask = PixelBuffer.Create(CanvasSize, gray, 255));
        }

        public void RemoveMask(uint id) => Change(id, x => x.Mask = null);

        public void SetMask(uint id, List<byte> compressedMask) => Change(id, x => x.Mask = compressedMask == null ? null : PixelBuffer.Decode(compressedMask));

        public List<byte> GetMask(uint id) => _nodes.TryGetValue(id, out var node) ? node.Mask?.Encode() : null;

        /// <summary>
        /// The mask values from 0 to 1 inside the rectangle, row by row; the whole mask for an
        /// empty rectangle.
        /// </summary>
        public float[][] GetMaskValues(uint id, Rectangle rectangle)
        {
            if (!_nodes.TryGetValue(id, out var node) || node.Mask == null)
            {
                return null;
            }

            var mask = rectangle.IsEmpty ? node.Mask : node.Mask.Crop(rectangle);
            if (mask == null)
            {
                return null;
            }

            var rows = new float[mask.Height][];
            for (int y = 0; y < mask.Height; y++)
            {
                rows[y] = new float[mask.Width];
                for (int x = 0; x < mask.Width; x++)
                {
                    rows[y][x] = mask.Pixels[y * mask.Stride + x * 4] / 255f;
                }
            }

            return rows;
        }

        public System.Windows.Media.Imaging.BitmapSource GetMaskThumbnail(uint id)
        {
            return _nodes.TryGetValue(id, out var node) ? node.Mask?.Resize(node.Mask.FitInto(new Size(200, 200))).ToBitmapSource() : null;
        }

        public void CopyMask(uint id)
        {
            _copiedMask = _nodes.TryGetValue(id, out var node) ? node.Mask?.Crop(new Rectangle(Point.Empty, node.Mask.Size)) : null;
        }

        public void PasteMask(uint id)
        {
            if (_copiedMask != null)
            {
                Change(id, x => x.Mask = _copiedMask.Crop(new Rectangle(Point.Empty, _copiedMask.Size)));
            }
        }

        /// <summary>
        /// The brightness of the current result as a mask.
        /// </summary>
        public IMiplMaskImage GetLuminosityMask()
        {
            var image = Composite(null);
            if (image == null)
            {
                return null;
            }

            var mask = PixelBuffer.Create(image.Size, 0, 255);
            for (int i = 0; i < image.Pixels.Length; i += 4)
            {
                var gray = (byte)((image.Pixels[i + 2] * 299 + image.Pixels[i + 1] * 587 + image.Pixels[i] * 114) / 1000);
                mask.Pixels[i] = mask.Pixels[i + 1] = mask.Pixels[i + 2] = gray;
            }

            return new MaskImage(mask.Encode());
        }

        public void SetTransformMatrix(uint id, Matrix matrix) => Change(id, x => x.Transform = matrix);

        public Matrix? GetTransformMatrix(uint id) => _nodes.TryGetValue(id, out var node) ? node.Transform : (Matrix?)null;

        public void SetCropDescription(CropSettingWrapper crop)
        {
            _crop = crop;
        }

        public CropSettingWrapper GetCropDescription()
        {
            return _crop;
        }

        public void SetImageOrientation(ImageOrientationEnum orientation)
        {
            Orientation = orientation;
        }

        /// <summary>
        /// Image layers keep their pixels and are laid over the new canvas, so the size change
        /// needs no work here beyond dropping the last result.
        /// </summary>
        public void ChangeCanvasSize(Size oldCanvasSize, Dictionary<uint, PointF> layerScales)
        {
            FullClear();
        }

        public void FullClear()
        {
            _lastResult = null;
        }

        public void SetUpdateCallback(Action action)
        {
            _updateCallback = action;
        }

        /// <summary>
        /// Renders the part of the image in the settings at their size; the result is kept as the
        /// last result. False when there is nothing to render.
        /// </summary>
        public bool Render(ImageProcessorSettingsWrapper settings)
        {
            _lastResult = RenderImage(settings, false);
            _lastRenderSettings = settings;
            return _lastResult != null;
        }

        public MiplGLImage GetResultGLImage(Size size)
        {
            return _lastResult == null ? null : new MiplGLImage(_lastResult.Resize(size));
        }

        public IMiplImage GetLastResultImage() => ToImage(_lastResult);

        public MiplImageData GetLastResultImageData() => _lastResult == null ? null : new MiplImageData(_resultFactory, _lastResult);

        public MiplGLImage GetOriginalGLImage(Rectangle roi, Size size)
        {
            var original = Fit(_original ?? Composite(null), roi, size);
            return original == null ? null : new MiplGLImage(original);
        }

        public MiplImageData GetOriginalImageData()
        {
            var original = _original ?? Composite(null);
            return original == null ? null : new MiplImageData(_resultFactory, original);
        }

        /// <summary>
        /// An export is cropped and turned as the document shows it before it is scaled.
        /// </summary>
        public IMiplImage GetExportImage(ImageProcessorSettingsWrapper settings) => ToImage(RenderImage(settings, true));

        /// <summary>
        /// The blended image of the layers up to and including the given one; all layers for null.
        /// </summary>
        public IMiplImage GetCompositeImage(uint? upToLayerId) => ToImage(Composite(upToLayerId));

        /// <summary>
        /// The layer alone at the foreground settings, and the other layers blended at the
        /// background settings.
        /// </summary>
        public TransformImages PrepareTransform(uint layerId, ImageProcessorSettingsWrapper foreground, ImageProcessorSettingsWrapper background)
        {
            if (!_nodes.TryGetValue(layerId, out var node))
            {
                return null;
            }

            var enabled = node.Enabled;
            node.Enabled = false;
            var others = Composite(null);
            node.Enabled = enabled;
            var layer = node.Image == null ? null : Place(node.Image, node.Mapping, CanvasSize);
            return new TransformImages
            {
                Foreground = _resultFactory.CreateResult<System.Windows.Media.Imaging.BitmapSource>().SetResult(Fit(layer, foreground.ProcessingROI, foreground.ProcessingSize)?.ToBitmapSource()),
                Background = _resultFactory.CreateResult<System.Windows.Media.Imaging.BitmapSource>().SetResult(Fit(others, background.ProcessingROI, background.ProcessingSize)?.ToBitmapSource())
            };
        }

        private PixelBuffer Composite(uint? upToLayerId)
        {
            var canvasSize = CanvasSize;
            if (canvasSize.IsEmpty)
            {
                return null;
            }

            var result = PixelBuffer.Create(canvasSize, 0, 0);
            foreach (var id in _layers)
            {
                var node = _nodes[id];
                if (node.Enabled && node.Image != null)
                {
                    result = result.Blend(Place(node.Image, node.Mapping, canvasSize), node.Opacity, node.Mask?.Resize(canvasSize));
                }

                if (upToLayerId == id)
                {
                    break;
                }
            }

            return result;
        }

        private PixelBuffer RenderImage(ImageProcessorSettingsWrapper settings, bool isExport)
        {
            var image = Composite(null);
            if (image == null || settings == null)
            {
                return null;
            }

            if ((settings.IsApplyCrop || isExport) && _crop != null && isExport)
            {
                image = image.Orient(Orientation).Crop(new Rectangle(_crop.CropLocation, _crop.CropSize)) ?? image;
            }
            else if (isExport)
            {
                image = image.Orient(Orientation);
            }

            var roi = settings.ProcessingROI.IsEmpty || isExport ? new Rectangle(Point.Empty, image.Size) : settings.ProcessingROI;
            return Fit(image, roi, settings.ProcessingSize);
        }

        private static PixelBuffer Fit(PixelBuffer image, Rectangle roi, Size size)
        {
            if (image == null)
            {
                return null;
            }

            var part = roi.IsEmpty ? image : image.Crop(roi) ?? image;
            return part.Resize(size.IsEmpty ? part.Size : size);
        }

        /// <summary>
        /// An image layer on the canvas: stretched, or scaled to fit or fill and centred; without
        /// adjustment it keeps its size at the top left.
        /// </summary>
        private static PixelBuffer Place(PixelBuffer image, ImageMappingModes mapping, Size canvasSize)
        {
            if (image.Size == canvasSize || mapping == ImageMappingModes.Stretch)
            {
                return image.Resize(canvasSize);
            }

            double scale = 1;
            if (mapping == ImageMappingModes.Fit || mapping == ImageMappingModes.ScaleToFit)
            {
                scale = Math.Min((double)canvasSize.Width / image.Width, (double)canvasSize.Height / image.Height);
            }
            else if (mapping == ImageMappingModes.Fill)
            {
                scale = Math.Max((double)canvasSize.Width / image.Width, (double)canvasSize.Height / image.Height);
            }

            var scaled = image.Resize(new Size(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale))));
            var canvas = PixelBuffer.Create(canvasSize, 0, 0);
            var offsetX = mapping == ImageMappingModes.NoAdjustment ? 0 : (canvasSize.Width - scaled.Width) / 2;
            var offsetY = mapping == ImageMappingModes.NoAdjustment ? 0 : (canvasSize.Height - scaled.Height) / 2;
            for (int y = 0; y < scaled.Height; y++)
            {
                var targetY = y + offsetY;
                if (targetY < 0 || targetY >= canvasSize.Height)
                {
                    continue;
                }

                for (int x = 0; x < scaled.Width; x++)
                {
                    var targetX = x + offsetX;
                    if (targetX >= 0 && targetX < canvasSize.Width)
                    {
                        Buffer.BlockCopy(scaled.Pixels, y * scaled.Stride + x * 4, canvas.Pixels, targetY * canvas.Stride + targetX * 4, 4);
                    }
                }
            }

            return canvas;
        }

        private IMiplImage ToImage(PixelBuffer pixels)
        {
            return pixels == null ? null : new MiplImage(_resultFactory, pixels, null);
        }

        private void InsertLayer(Node node, uint? afterId)
        {
            _nodes[node.Id] = node;
            var index = afterId.HasValue ? _layers.IndexOf(afterId.Value) : _layers.Count - 1;
            _layers.Insert(index + 1, node.Id);
        }

        private List<uint> GetSiblings(uint id)
        {
            // A top-level layer's parent id is 0, which is also the first layer's own id.
            return !_layers.Contains(id) && _nodes.TryGetValue(id, out var node) && _nodes.TryGetValue(node.ParentId, out var parent) ? parent.Children : _layers;
        }

        private void Change(uint id, Action<Node> change)
        {
            if (_nodes.TryGetValue(id, out var node))
            {
                change(node);
                _lastResult = null;
            }
        }

        private void ChangeEffect(uint layerId, uint effectId, Action<Effect> change)
        {
            Change(layerId, x =>
            {
                if (x.Effects.TryGetValue(effectId, out var effect))
                {
                    change(effect);
                }
            });
        }

        private class Node
        {
            public Node(uint id, uint parentId)
            {
                Id = id;
                ParentId = parentId;
            }

            public uint Id { get; }

            public uint ParentId { get; }

            public PixelBuffer Image { get; set; }

            public PixelBuffer Context { get; set; }

            public PixelBuffer Mask { get; set; }

            public float Opacity { get; set; } = 1;

            public bool Enabled { get; set; } = true;

            public MiplBlendMode BlendMode { get; set; } = MiplBlendMode.Normal;

            public float FiltersAmount { get; set; } = 1;

            public ImageMappingModes Mapping { get; set; } = ImageMappingModes.Stretch;

            public Matrix Transform { get; set; } = Matrix.Identity;

            public bool NeedReblend { get; set; }

            public List<uint> Children { get; private set; } = new List<uint>();

            public Dictionary<uint, Effect> Effects { get; private set; } = new Dictionary<uint, Effect>();

            public Node Copy(HashSet<string> droppedEffects)
            {
                var copy = (Node)MemberwiseClone();
                copy.Children = new List<uint>(Children);
                copy.Effects = Effects.Where(x => !droppedEffects.Contains(x.Value.Name)).ToDictionary(x => x.Key, x => x.Value.Copy());
                return copy;
            }
        }

        private class MaskImage : IMiplMaskImage
        {
            private readonly List<byte> _data;

            public MaskImage(List<byte> data)
            {
                _data = data;
            }

            public List<byte> CompressMaskData() => _data;
        }

        private class Effect
        {
            public Effect(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public Dictionary<string, float> Values { get; private set; } = new Dictionary<string, float>();

            public Dictionary<string, object> OptionalData { get; private set; } = new Dictionary<string, object>();

            public Effect Copy()
            {
                var copy = (Effect)MemberwiseClone();
                copy.Values = new Dictionary<string, float>(Values);
                copy.OptionalData = new Dictionary<string, object>(OptionalData);
                return copy;
            }
        }
    }
}
