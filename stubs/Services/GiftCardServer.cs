// Stand-in for the gift-card server (no network here, and no card is known to it): it refuses every card with
// rsp_code DATA_FAIL. The host registers it for the server's host name with WWW.RegisterHost.
using System.Collections.Generic;

namespace Services
{
    public static class GiftCardServer
    {
        public static string Answer(string url, byte[] postData, Dictionary<string, string> headers)
        {
            return "{\"rsp_code\":\"DATA_FAIL\"}";
        }
    }
}
