namespace Sydalin.DAM.Core.Enums
{
    /// <summary>
    /// The icon shown beside the light source in the image info panel.
    /// </summary>
    public enum LightSourceIconTypeEnum
    {
        None
    }
}
