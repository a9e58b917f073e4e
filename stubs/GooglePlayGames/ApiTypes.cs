// Stand-in for the Google Play Games plugin types that the game's plugin fragments refer to.
namespace GooglePlayGames
{
    public interface TokenClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject { }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration { }

    /// <summary>
    /// These enums define only Success, unlike the plugin's enums, which list many other status
    /// codes.
    /// </summary>
    public enum CommonStatusCodes { Success = 0 }

    public enum ResponseStatus { Success = 1 }

    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Achievements
{
    public class Achievement { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public class NearbyConnectionConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class GoogleApiClient { }

    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats { }

    public class Stats_LoadPlayerStatsResultObject { }
}
