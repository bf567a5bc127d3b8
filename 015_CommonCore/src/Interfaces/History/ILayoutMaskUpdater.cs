namespace Common.Core.Interfaces.History
{
    public interface ILayoutMaskUpdater
    {
    }
}
