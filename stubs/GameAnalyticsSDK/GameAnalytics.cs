// Stand-in for the GameAnalytics SDK: the scripts only import its namespace and call nothing.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics { }
}
