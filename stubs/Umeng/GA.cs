// Stand-in for the Umeng game analytics SDK's GA class: payments are recorded with Debug.Log.
using System.Globalization;
using UnityEngine;

namespace Umeng
{
    public class GA : Analytics
    {
        public enum PaySource
        {
            AppStore = 1,
        }

        public static void Pay(double cash, PaySource source, double coin)
        {
            Debug.Log("[umeng] pay " + cash.ToString(CultureInfo.InvariantCulture) + " from " + source
                + " for " + coin.ToString(CultureInfo.InvariantCulture) + " coins");
        }
    }
}
