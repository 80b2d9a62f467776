// Stand-in for the GameAnalytics SDK: no analytics service; it prints that it initialised.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            UnityEngine.Debug.Log("GameAnalytics initialised");
        }
    }
}
