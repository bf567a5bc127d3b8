namespace Common.Core.Interfaces
{
    public interface IPropagateExceptionEventArgs<T>
    {
    }
}
