/*
 * Abstract unit of work that runs against a manager of type T.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;

namespace Common.Core
{
  public abstract class Operation<T>
  {
    public abstract void Execute(T operationManager);
  }
}
