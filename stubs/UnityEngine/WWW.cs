// Stand-in for UnityEngine.WWW: there is no network here, so a request goes to the stand-in that the host registered
// for the URL's host; any other host gives an error, as an unreachable host would. A request is done one frame later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWW : YieldInstruction
    {
        public delegate string Handler(string url, byte[] postData, Dictionary<string, string> headers);

        static readonly Dictionary<string, Handler> _hosts = new Dictionary<string, Handler>();

        readonly int _doneFrame;
        readonly string _text;
        readonly string _error;

        public static void RegisterHost(string host, Handler handler) { _hosts[host] = handler; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _doneFrame = Time.frameCount + 1;
            Handler handler;
            string host = new Uri(url).Host;
            if (!_hosts.TryGetValue(host, out handler))
            {
                _error = "Could not resolve host: " + host;
                return;
            }
            try
            {
                _text = handler(url, postData, headers);
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }

        public bool isDone { get { return Time.frameCount >= _doneFrame; } }
        public string error { get { return isDone ? _error : null; } }
        public string text { get { return isDone && _error == null ? _text : string.Empty; } }

        internal static void Reset() { _hosts.Clear(); }
    }

    public class WWWForm { }
}
