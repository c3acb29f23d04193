// Stand-in for the game's time server (no network here): it answers today's date from this machine's clock,
// as {"year":..,"month":..,"day":..}. The host registers it for the server's host name with WWW.RegisterHost.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class TimeServer
    {
        public static string Answer(string url, byte[] postData, Dictionary<string, string> headers)
        {
            DateTime today = DateTime.Today;
            return "{\"year\":" + today.Year + ",\"month\":" + today.Month + ",\"day\":" + today.Day + "}";
        }
    }
}
