namespace Common.Core.Interfaces
{
    public interface ISerializeSpecific
    {
    }
}
