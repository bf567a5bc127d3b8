using System.Threading.Tasks;
using Common.Infrastructure.Logics.Special;

namespace Common.Web.Interfaces
{
    public interface IAnalyticsHelper
    {
        /// <summary>
        /// Posts one usage event; true when the statistics server accepted it.
        /// </summary>
        Task<bool> SendAnalyticsAsync(AnalyticsEventsEnum analyticsEvent, bool isTrial, object additionalData = null, string photoId = "");
    }
}
