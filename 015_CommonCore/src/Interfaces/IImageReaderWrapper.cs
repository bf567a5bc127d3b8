namespace Common.Core.Interfaces
{
    public interface IImageReaderWrapper
    {
    }
}
