/*
 * Supplies an object together with the JavaScript name that views register it under.
 */
namespace Common.WebBrowser.Interfaces;

public interface ICefJsObjectContainer
{
    string JsClassName { get; }
    
    object GetCefJsObject();
}
