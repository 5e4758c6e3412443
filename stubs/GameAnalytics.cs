// Stand-in for the GameAnalytics SDK (an analytics service): a design event is logged with its value.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics::NewDesignEvent(" + eventName + ", " + eventValue + ")");
        }
    }
}
