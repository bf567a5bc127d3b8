// Stand-in for the native image engine's result factory, which the program implements.
namespace MiplWrapper
{
    public interface IResultFactory
    {
        IResult<T> CreateResult<T>();
    }
}
