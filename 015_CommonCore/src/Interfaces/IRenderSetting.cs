namespace Common.Core.Interfaces
{
    public interface IRenderSetting
    {
    }
}
