namespace Common.Core.Interfaces
{
    public interface IUIController
    {
    }
}
