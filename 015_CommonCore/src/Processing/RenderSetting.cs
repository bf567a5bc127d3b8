using Common.Core.Interfaces;

namespace Common.Core.Processing
{
    public class RenderSetting : IRenderSetting
    {
    }
}
