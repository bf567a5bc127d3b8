using System;

namespace Common.Core.MiplModels
{
    public class ProcessorWrapper : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
