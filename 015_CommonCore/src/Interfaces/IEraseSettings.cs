namespace Common.Core.Interfaces
{
    public interface IEraseSettings
    {
    }
}
