// Stand-in for the Tapjoy plug-in (a rewarded-video service, not rebuilt): it connects, caches a video
// on request and plays a shown video to the end on a later frame, printing what it is asked.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnVideoStart;
        public static event Action<string> OnVideoError;
        public static event Action OnVideoComplete;
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;

        /// <summary>
        /// Here this is true whenever GAME_OFFLINE is not 1, with no connect call, and
        /// OnConnectSuccess and OnConnectFailure are never raised. In the plug-in, the connection
        /// comes from Tapjoy.Connect.
        /// </summary>
        public static bool IsConnected
        {
            get { return NetworkReachability.NotReachable != Application.internetReachability; }
        }

        /// <summary>
        /// A fresh launch: no listener of an earlier scene hears this one's events.
        /// </summary>
        internal static void ResetStandIn()
        {
            OnVideoStart = null;
            OnVideoError = null;
            OnVideoComplete = null;
            OnConnectSuccess = null;
            OnConnectFailure = null;
            TJPlacement.ResetStandIn();
        }

        internal static void VideoStarted()
        {
            OnVideoStart?.Invoke();
        }

        internal static void VideoCompleted()
        {
            OnVideoComplete?.Invoke();
        }
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;

        private readonly string name;
        private bool ready;

        private TJPlacement(string name)
        {
            this.name = name;
        }

        internal static void ResetStandIn()
        {
            OnRequestSuccess = null;
            OnRequestFailure = null;
            OnContentReady = null;
            OnContentShow = null;
            OnContentDismiss = null;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public void RequestContent()
        {
            Debug.Log("[video] request " + name);
            if (!Tapjoy.IsConnected)
            {
                OnRequestFailure?.Invoke(this, "not connected");
                return;
            }
            // Request success and content-ready both fire inside this call, where the plug-in
            // answers later from the network.
            ready = true;
            OnRequestSuccess?.Invoke(this);
            OnContentReady?.Invoke(this);
        }

        public bool IsContentAvailable()
        {
            return ready;
        }

        public void ShowContent()
        {
            if (!ready)
            {
                Debug.Log("[video] nothing cached for " + name);
                return;
            }
            ready = false;
            Debug.Log("[video] playing " + name);
            OnContentShow?.Invoke(this);
            Tapjoy.VideoStarted();
            Host.Later(() =>
            {
                Debug.Log("[video] watched to the end: " + name);
                Tapjoy.VideoCompleted();
                OnContentDismiss?.Invoke(this);
            }, 30);
        }

        public override string ToString()
        {
            return name;
        }
    }
}
