namespace Common.Core.Interfaces
{
    public interface IImageDocument
    {
    }
}
