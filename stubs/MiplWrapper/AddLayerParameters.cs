// Stand-in for the native image engine's parameters for adding an image layer.
namespace MiplWrapper
{
    public class AddLayerParameters
    {
        public AddLayerParameters(uint layerAfterId, bool doInvertCrop, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            LayerAfterId = layerAfterId;
            DoInvertCrop = doInvertCrop;
            ImageMappingMode = imageMappingMode;
            IgnoreRotation = ignoreRotation;
        }

        public uint LayerAfterId { get; }

        public bool DoInvertCrop { get; }

        public ImageMappingModes ImageMappingMode { get; }

        public bool IgnoreRotation { get; }
    }
}
