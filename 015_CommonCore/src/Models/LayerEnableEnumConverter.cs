using Common.Infrastructure.Enums;

namespace Common.Core.Models
{
    /// <summary>
    /// Maps a layer's enabled state to what the engine takes and toggles it at the user's request.
    /// </summary>
    public static class LayerEnableEnumConverter
    {
        /// <summary>
        /// Only an enabled layer is rendered; a layer switched off by the user or by its place
        /// above the current layer is not.
        /// </summary>
        public static bool ConvertToBool(LayerEnabledEnum layerEnabled)
        {
            return layerEnabled == LayerEnabledEnum.Enable;
        }

        /// <summary>
        /// The user's switch: a layer that is on (or only hidden by its place) is turned off; a
        /// layer the user turned off comes back on, or stays hidden when it sits above the
        /// current layer.
        /// </summary>
        public static LayerEnabledEnum ChangeEnabledConvert(LayerEnabledEnum layerEnabled, bool isNext)
        {
            if (layerEnabled != LayerEnabledEnum.DisableByUser)
            {
                return LayerEnabledEnum.DisableByUser;
            }

            return isNext ? LayerEnabledEnum.DisableInHierarchy : LayerEnabledEnum.Enable;
        }
    }
}
