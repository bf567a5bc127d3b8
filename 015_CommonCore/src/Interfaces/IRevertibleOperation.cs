namespace Common.Core.Interfaces
{
    public interface IRevertibleOperation<TDTO, TManager>
    {
    }
}
