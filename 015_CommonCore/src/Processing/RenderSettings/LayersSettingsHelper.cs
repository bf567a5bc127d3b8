namespace Common.Core.Processing.RenderSettings
{
    public class LayersSettingsHelper
    {
    }
}
