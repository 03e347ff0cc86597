using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;

#if UNITY_ANDROID
using GooglePlayGames.Android;
#endif

#if UNITY_IPHONE
using GooglePlayGames.Ios;
#endif

namespace GooglePlayGames
{
    class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
        {
            if (UnityEngine.Application.isEditor)
            {
                GooglePlayGames.OurUtils.Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }
            GooglePlayGames.OurUtils.Logger.d("Creating Android IPlayGamesClient Client");
            return new GooglePlayGames.Native.NativeClient(config, new AndroidClient());
        }

        public PlayGamesClientFactory()
        {
        }
    }
}
