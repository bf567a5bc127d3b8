/*
 * Forwards browser traffic to the rest of the application as events. Each requested URI and each
 * captured response text is published on the shared event aggregator, which is taken once from the
 * global event container in the constructor.
 */
using static Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.WebBrowser.Models;

public class WebModel
{
    #region Fields

    protected readonly IEventAggregator _eventAggregator;

    #endregion


    #region Constructors

    public WebModel()
    {
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
    }

    #endregion

    public void HandleUriRequest(string uri)
    {
        _eventAggregator.GetEvent<UriRequested>().Publish(uri);
    }

    public void HandleWebResponse(string response)
    {
        _eventAggregator.GetEvent<WebResponseReceived>().Publish(response);
    }
}
