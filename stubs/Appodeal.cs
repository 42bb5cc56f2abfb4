// Stand-in for the Appodeal ads plug-in (AppodealAds.Unity.Api / .Common): ad types are marked
// loaded by cache (or by auto-cache at initialize); show plays a loaded ad by calling the
// listener's shown / finished / closed callbacks on the next frame. Nothing is displayed.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public enum LogLevel { None, Verbose }

        public const int INTERSTITIAL = 1, BANNER = 2, BANNER_BOTTOM = 4, REWARDED_VIDEO = 8;
        const int BannerTypes = BANNER | BANNER_BOTTOM;

        /// <summary>The reward set up for the app's placements on the ad network's side.</summary>
        public static int RewardAmount = 100;
        public static string RewardName = "coins";
        /// <summary>When true the network has no ads to give: cache reports a failed load.</summary>
        public static bool NoFill;
        /// <summary>Loaded ad types (OR-ed), whether a banner is on screen, and every placement shown.</summary>
        public static int Loaded;
        public static bool BannerVisible;
        public static readonly List<string> Shown = new List<string>();

        static IRewardedVideoAdListener rewarded;
        static IInterstitialAdListener interstitial;
        static IBannerAdListener banner;
        static int noAutoCache, initialized;

        static Appodeal()
        {
            Engine.OnReset += () =>
            {
                rewarded = null; interstitial = null; banner = null;
                noAutoCache = initialized = Loaded = 0;
                BannerVisible = NoFill = false;
                Shown.Clear();
            };
        }

        static int Kind(int type) { return (type & BannerTypes) != 0 ? BANNER | (type & ~BannerTypes) : type; }

        /// <summary>
        /// These three calls only log here; the Appodeal SDK actually turns off the named network
        /// or the permission check.
        /// </summary>
        public static void disableNetwork(string network) { Debug.Log("[Appodeal] disableNetwork " + network); }
        public static void disableLocationPermissionCheck() { Debug.Log("[Appodeal] disableLocationPermissionCheck"); }
        public static void disableWriteExternalStoragePermissionCheck() { Debug.Log("[Appodeal] disableWriteExternalStoragePermissionCheck"); }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewarded = listener; }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitial = listener; }
        public static void setBannerCallbacks(IBannerAdListener listener) { banner = listener; }
        /// <summary>
        /// Only logs here; the SDK changes its own log output level.
        /// </summary>
        public static void setLogLevel(LogLevel level) { Debug.Log("[Appodeal] setLogLevel " + level); }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            noAutoCache = autoCache ? noAutoCache & ~Kind(adTypes) : noAutoCache | Kind(adTypes);
        }

        /// <summary>Starts the SDK for these ad types and loads those left on auto-cache.</summary>
        public static void initialize(string appKey, int adTypes)
        {
            // The app key is only logged here and never checked; the SDK uses it to identify the
            // app.
            Debug.Log("[Appodeal] initialize " + appKey + " types " + adTypes);
            initialized |= Kind(adTypes);
            int auto = Kind(adTypes) & ~noAutoCache;
            if (auto != 0) cache(auto);
        }

        public static bool isLoaded(int adTypes) { return (Loaded & Kind(adTypes)) != 0; }

        public static void cache(int adTypes)
        {
            int types = Kind(adTypes);
            Debug.Log("[Appodeal] cache " + types);
            foreach (int type in new[] { INTERSTITIAL, BANNER, REWARDED_VIDEO })
            {
                if ((types & type) == 0) continue;
                bool ok = !NoFill && (initialized & type) != 0;
                if (ok) Loaded |= type;
                // onInterstitialClicked is never called anywhere in this stub; the SDK calls it
                // when the user taps an interstitial.
                if (type == INTERSTITIAL) { if (ok) interstitial?.onInterstitialLoaded(false); else interstitial?.onInterstitialFailedToLoad(); }
                else if (type == BANNER) { if (ok) banner?.onBannerLoaded(false); else banner?.onBannerFailedToLoad(); }
                else if (ok) rewarded?.onRewardedVideoLoaded(); else rewarded?.onRewardedVideoFailedToLoad();
            }
        }

        public static bool show(int adTypes) { return show(adTypes, "default"); }

        /// <summary>Plays a loaded ad of that type; its callbacks come on the next frame.</summary>
        public static bool show(int adTypes, string placement)
        {
            int type = Kind(adTypes);
            if ((Loaded & type) == 0) { Debug.Log("[Appodeal] show " + adTypes + ": nothing loaded"); return false; }
            Debug.Log("[Appodeal] show " + adTypes + " at " + placement);
            Shown.Add(placement);
            if ((type & BANNER) != 0)
            {
                BannerVisible = true;
                Engine.Later(0f, () => banner?.onBannerShown());
                return true;
            }
            Loaded &= ~type;
            Engine.Later(0f, () =>
            {
                if (type == INTERSTITIAL)
                {
                    interstitial?.onInterstitialShown();
                    interstitial?.onInterstitialClosed();
                }
                else
                {
                    rewarded?.onRewardedVideoShown();
                    // A rewarded video here always finishes, pays RewardAmount and closes with
                    // finished true; in the SDK the user can close it early, and it then closes
                    // with false and no finish callback.
                    rewarded?.onRewardedVideoFinished(RewardAmount, RewardName);
                    rewarded?.onRewardedVideoClosed(true);
                }
                if ((noAutoCache & type) == 0) cache(type);
            });
            return true;
        }

        public static void hide(int adTypes)
        {
            Debug.Log("[Appodeal] hide " + adTypes);
            if ((Kind(adTypes) & BANNER) != 0) BannerVisible = false;
        }
    }
}
