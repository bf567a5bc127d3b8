// Stand-in for CefSharp's IResponseFilter and FilterStatus: a filter over a response body.
using System;
using System.IO;

namespace CefSharp
{
    public enum FilterStatus
    {
        Done
    }

    public interface IResponseFilter : IDisposable
    {
        bool InitFilter();

        FilterStatus Filter(Stream dataIn, out long dataInRead, Stream dataOut, out long dataOutWritten);
    }
}
