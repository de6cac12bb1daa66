// Stand-in for the Unity Ads service (namespace UnityEngine.Advertisements), written from what
// AdManager calls. Ads are ready once the service is started with a game id; an ad shows until
// the viewer closes it (the host's Close), and the result goes to the options' callback.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        static string gameId;
        static ShowOptions shown;

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId) {
            Debug.Log("Advertisement: started with game id " + gameId);
            Advertisement.gameId = gameId;
        }

        public static bool IsReady(string zone) => !string.IsNullOrEmpty(gameId);

        public static void Show(string zone, ShowOptions options) {
            Debug.Log("Advertisement: showing an ad");
            shown = options;
            isShowing = true;
        }

        /// <summary>The viewer's: closes the ad that shows, with the way it ended.</summary>
        public static void Close(ShowResult result) {
            Debug.Log("Advertisement: closed, " + result);
            isShowing = false;
            shown.resultCallback?.Invoke(result);
        }
    }
}
