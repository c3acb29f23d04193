// Stand-in for the Umeng analytics SDK's Analytics class: there is no analytics service here, so each call
// is recorded with Debug.Log.
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("[umeng] event " + eventId);
        }

        public static void Event(string eventId, string label)
        {
            Debug.Log("[umeng] event " + eventId + " label " + label);
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[umeng] log enabled " + value);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[umeng] start app key " + appKey + " channel " + channelId);
        }
    }
}
