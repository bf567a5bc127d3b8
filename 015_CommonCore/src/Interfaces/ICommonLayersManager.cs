namespace Common.Core.Interfaces
{
    public interface ICommonLayersManager
    {
    }
}
