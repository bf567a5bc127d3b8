// Stand-in for the native image engine's result holder: a value plus log payloads. The program
// supplies the implementation (Common.Core.Models.Result) through IResultFactory.
using System.Collections.Generic;

namespace MiplWrapper
{
    public interface IResult<T>
    {
        T GetData();

        IResult<T> SetResult(T data);

        IResult<T> AddPayload(IEnumerable<ILogPayload> payload);

        IEnumerable<ILogPayload> GetPayload();
    }
}
