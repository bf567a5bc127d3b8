/*
 * Adds only BuyFromPlugin to the shared base links, satisfying IOnlineUrlsMinimal.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    public class Photolemur3OnlineUrls : OnlineUrlsBase, IOnlineUrlsMinimal
    {
        public string BuyFromPlugin => "http://fx.vendor.example/CG?c_url=1";
    }
}
