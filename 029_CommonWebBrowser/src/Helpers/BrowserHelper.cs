/*
 * Builds CEF settings that register a custom URI scheme served from an assembly's embedded
 * resources. GetCefSettings wraps the scheme info in a factory, and CEF asks that factory for a
 * fresh EmbeddedResourceSchemeHandler on each request to the scheme. The handler uses
 * EmbeddedResourceHandler to map the URL path to a manifest resource name and open its stream, and
 * takes a MIME type from the file extension. CEF then asks the same handler for headers and reads
 * the body in chunks. The stream and MIME type stay on the handler between those calls.
 */
using CefSharp;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.WebBrowser.Interfaces;

namespace Common.WebBrowser.Helpers;

public class BrowserHelper
{
    public static CefSettings GetCefSettings(ISchemeHandler schemeHandler)
    {
        var cefSettings = new CefSettings();
            
        var embeddedResourceSchemeInfo = schemeHandler.GetEmbeddedResourceSchemeInfo();
            
        var factory = new EmbeddedResourceSchemeHandlerFactory(embeddedResourceSchemeInfo);
            
        var customScheme = new CefCustomScheme
        {
            SchemeName = embeddedResourceSchemeInfo.SchemeName,
            SchemeHandlerFactory = factory
        };

        cefSettings.RegisterScheme(customScheme);

        cefSettings.SetOffScreenRenderingBestPerformanceArgs();

        cefSettings.LogSeverity = LogSeverity.Disable;

        return cefSettings;
    }
}
    
class EmbeddedResourceHandler
{
    private readonly IEmbeddedResourceSchemeInfo _embeddedResourceSchemeInfo;
        
    public EmbeddedResourceHandler(IEmbeddedResourceSchemeInfo embeddedResourceSchemeInfo)
    {
        _embeddedResourceSchemeInfo = embeddedResourceSchemeInfo;
    }

    /// <summary>
    /// Returns null when the computed name is not among the assembly's manifest names, or when
    /// opening it throws. The exception is logged as a warning and does not reach CEF.
    /// </summary>
    public Stream GetResourceStream(Uri resourceUri)
    {
        var resourceName = GetEmbeddedResourceName(resourceUri);

        var names = _embeddedResourceSchemeInfo.ResourcesAssembly.GetManifestResourceNames();

        // This is an exact, case-sensitive string match, so a request for "Index.html" does not
        // find a resource named "index.html".
        if (!names.Contains(resourceName))
        {
            return null;
        }
            
        Stream result;
            
        try
        {
            result = _embeddedResourceSchemeInfo.ResourcesAssembly.GetManifestResourceStream(resourceName);
        }
        catch (Exception e)
        {
            Log.Warning(e);
            return null;
        }

        return result;
    }
    private string GetEmbeddedResourceName(Uri resourceUri)
    {
        // Plain concatenation: ResourcesPath must end with its own separator. For example, path
        // "App.Web." with "/index.html" gives "App.Web.index.html"; nested folders have their
        // slashes turned into dots, as in manifest names.
        var result = _embeddedResourceSchemeInfo.ResourcesPath + resourceUri.AbsolutePath.Trim('/').Replace('/', '.');

        return result;
    }
}
    
class EmbeddedResourceSchemeHandler : IResourceHandler
{
    private readonly EmbeddedResourceHandler _embeddedResourceHandler;

    private string _mimeType;
    private Stream _stream;
        
    public EmbeddedResourceSchemeHandler(IEmbeddedResourceSchemeInfo embeddedResourceSchemeInfo)
    {
        _embeddedResourceHandler = new EmbeddedResourceHandler(embeddedResourceSchemeInfo);
    }

    /// <summary>
    /// Returning true tells CEF that the request is handled and that callback.Continue will follow.
    /// The resource is looked up synchronously, so a missing one is rejected at once with false.
    /// </summary>
    public bool ProcessRequest(IRequest request, ICallback callback)
    {
        var uri = new Uri(request.Url);

        var resourceStream = _embeddedResourceHandler.GetResourceStream(uri);

        if (resourceStream != null)
        {
            // The stream and MIME type are stored before Continue is called, which is why
            // GetResponseHeaders can see them. Disposing the callback after Continue releases it.
            Task.Run(() =>
            {
                using (callback)
                {
                    _stream = resourceStream;

                    // For example, "/css/site.css" gives ".css", which GetMimeType maps to a type
                    // such as "text/css".
                    var extension = Path.GetExtension(uri.AbsolutePath);

                    _mimeType = ResourceHandler.GetMimeType(extension);

                    callback.Continue();
                }
            });

            return true;
        }
            
        callback.Dispose();
        return false;
    }

    public void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl)
    {
        responseLength = _stream?.Length ?? 0L;
        redirectUrl = null;

        response.StatusCode = (int)System.Net.HttpStatusCode.OK;
        response.StatusText = System.Net.HttpStatusCode.OK.ToString();
        response.MimeType = _mimeType;
    }
        
    /// <summary>
    /// The body is read synchronously, so the callback is disposed immediately instead of being
    /// kept. Returning false with bytesRead at 0 tells CEF the body is complete.
    /// </summary>
    public bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback)
    {
        callback.Dispose();

        if (_stream == null)
        {
            bytesRead = 0;
            return false;
        }
            
        // Each call copies at most dataOut.Length bytes. With a 65536-byte buffer and a 100 KiB
        // resource, the first call reads 65536, the second 36864, and the third 0, which ends the
        // response.
        var buffer = new byte[dataOut.Length];
            
        bytesRead = _stream.Read(buffer, 0, buffer.Length);
            
        dataOut.Write(buffer, 0, bytesRead);

        return bytesRead > 0;
    }

    public bool CanGetCookie(Cookie cookie)
    {
        return true;
    }
        
    public bool CanSetCookie(Cookie cookie)
    {
        return true;
    }

    public void Cancel(){}

    public void Dispose(){}
}
    
/// <summary>
/// Holds only the scheme info. Because each request gets its own handler, each request's stream and
/// MIME type are kept apart.
/// </summary>
public class EmbeddedResourceSchemeHandlerFactory : ISchemeHandlerFactory
{
    private readonly IEmbeddedResourceSchemeInfo _embeddedResourceSchemeInfo;
        
    public EmbeddedResourceSchemeHandlerFactory(IEmbeddedResourceSchemeInfo embeddedResourceSchemeInfo)
    {
        _embeddedResourceSchemeInfo = embeddedResourceSchemeInfo;
    }
        
    public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
    {
        return new EmbeddedResourceSchemeHandler(_embeddedResourceSchemeInfo);
    }
}
