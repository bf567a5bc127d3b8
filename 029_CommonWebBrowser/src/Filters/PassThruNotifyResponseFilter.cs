using System;
using System.IO;
using System.Text;
using CefSharp;

namespace Common.WebBrowser.Filters;

/// <summary>
/// Passes a response body through unchanged and hands a UTF-8 copy of it to a callback.
/// </summary>
public class PassThruNotifyResponseFilter : IResponseFilter
{
    private readonly Action<string> _onResponse;
        
    public PassThruNotifyResponseFilter(Action<string> onResponse)
    {
        _onResponse = onResponse;
    }
        
    public bool InitFilter()
    {
        return true;
    }

    public FilterStatus Filter(System.IO.Stream dataIn, out long dataInRead, System.IO.Stream dataOut, out long dataOutWritten)
    {
        // Cef gives null input once the body has ended.
        if (dataIn == null)
        {
            dataInRead = 0;
            dataOutWritten = 0;

            return FilterStatus.Done;
        }

        dataInRead = dataIn.Length;
        // CopyTo writes every byte read, so that many are reported written.
        dataOutWritten = dataInRead;

        // The copy runs before the text is read, so the page still gets the bytes as they arrived.
        dataIn.CopyTo(dataOut);

        // The reader leaves the input open: the stream is Cef's, not the filter's.
        using (var sr = new StreamReader(dataIn, Encoding.UTF8, false, 1024, true))
        {
            // CopyTo left the position at the end, so it is reset before the text is read.
            dataIn.Position = 0;

            var response = sr.ReadToEnd();

            _onResponse?.Invoke(response);
        }

        return FilterStatus.Done;
    }

    public void Dispose() { }
}
