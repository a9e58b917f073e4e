// Stand-in for Google Play Games' PlayGamesPlatform: signing out signs the local player out.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public void SignOut()
        {
            LocalUser.Current.SignOut();
        }
    }
}
