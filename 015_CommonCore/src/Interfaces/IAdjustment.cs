namespace Common.Core.Interfaces
{
    public interface IAdjustment
    {
    }
}
