using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// A failure handed on to the code that shows it: the file it happened on, the exception and
    /// the model it concerns.
    /// </summary>
    public interface IPropagateExceptionEventArgs<T>
    {
        string FileName { get; }

        Exception Exception { get; }

        T Model { get; }
    }
}
