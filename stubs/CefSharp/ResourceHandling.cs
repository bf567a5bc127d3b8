// Stand-in for CefSharp's scheme-handler and resource-handler contracts (ISchemeHandlerFactory,
// IResourceHandler, ICallback, IRequest, IResponse, Cookie) and ResourceHandler.GetMimeType.
using System;
using System.Collections.Generic;
using System.IO;

namespace CefSharp
{
    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public interface IResourceHandler : IDisposable
    {
        bool ProcessRequest(IRequest request, ICallback callback);

        void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl);

        bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback);

        bool CanGetCookie(Cookie cookie);

        bool CanSetCookie(Cookie cookie);

        void Cancel();
    }

    public interface ICallback : IDisposable
    {
        void Continue();
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface IResponse
    {
        int StatusCode { get; set; }

        string StatusText { get; set; }

        string MimeType { get; set; }
    }

    public class Cookie
    {
    }

    public static class ResourceHandler
    {
        /// <summary>
        /// This stub knows only these sixteen extensions; CefSharp's own table covers many more, so
        /// other known types come back here as application/octet-stream.
        /// </summary>
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "html", "text/html" },
            { "htm", "text/html" },
            { "css", "text/css" },
            { "js", "application/javascript" },
            { "json", "application/json" },
            { "xml", "text/xml" },
            { "txt", "text/plain" },
            { "png", "image/png" },
            { "jpg", "image/jpeg" },
            { "jpeg", "image/jpeg" },
            { "gif", "image/gif" },
            { "svg", "image/svg+xml" },
            { "ico", "image/x-icon" },
            { "woff", "font/woff" },
            { "woff2", "font/woff2" },
            { "ttf", "font/ttf" }
        };

        /// <summary>
        /// The MIME type of a file extension, given with or without its dot; unknown ones are sent
        /// as plain bytes.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            // A null extension gives application/octet-stream in this stub, unlike CefSharp, which
            // throws ArgumentNullException.
            return MimeTypes.TryGetValue((extension ?? string.Empty).TrimStart('.'), out var mimeType)
                ? mimeType
                : "application/octet-stream";
        }
    }
}
