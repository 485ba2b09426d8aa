// Stand-in for the Google Play Games plug-in: a sign-in stand-in whose views print what
// UnityEngine.Social recorded (achievements reported, the scores posted to the board shown).
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        internal static bool activated;

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate()
        {
            activated = true;
            return Instance;
        }

        public void ShowAchievementsUI()
        {
            Engine.Out.WriteLine("Google Play achievements: " +
                (Social.achievements.Count == 0 ? "none" : string.Join(", ", Social.achievements.Select(a => a.Key + " " + a.Value + "%"))));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            var scores = Social.scores.Where(s => s.Key == leaderboardId).Select(s => s.Value).ToList();
            Engine.Out.WriteLine("Google Play leaderboard " + leaderboardId + ": " + (scores.Count == 0 ? "no scores" : "best " + scores.Max() + " of " + scores.Count + " scores"));
        }
    }
}
