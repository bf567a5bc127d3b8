namespace Common.Core.Interfaces
{
    public interface IBindManager
    {
    }
}
