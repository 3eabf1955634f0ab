// Stand-in for the admob ad plug-in (an ad service): shows nothing; it keeps and logs what it is asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace admob
{
    public enum AdPosition { TOP_CENTER, BOTTOM_CENTER }

    public class AdSize
    {
        readonly int width, height;
        public AdSize(int width, int height) { this.width = width; this.height = height; }
        public override string ToString() => width + "x" + height;
    }

    public class Admob
    {
        static Admob instance;
        public readonly List<string> Asked = new List<string>();
        public event Action<string, string> nativeBannerEventHandler;
        bool interstitialLoaded;

        public static Admob Instance() => instance ??= new Admob();

        void Ask(string what)
        {
            Asked.Add(what);
            Debug.Log("admob: " + what);
        }

        public void initAdmob(string bannerID, string fullID) => Ask("initAdmob " + bannerID + " " + fullID);

        public void showNativeBannerRelative(AdSize size, AdPosition position, int marginY, string instanceName, string nativeID)
        {
            Ask("showNativeBannerRelative " + size + " dp at " + position + " id " + instanceName);
            nativeBannerEventHandler?.Invoke("onAdLoaded", instanceName);
        }

        public void removeAllBanner() => Ask("removeAllBanner");

        public void loadInterstitial()
        {
            Ask("loadInterstitial");
            interstitialLoaded = true;
        }

        public bool isInterstitialReady() => interstitialLoaded;

        public void showInterstitial()
        {
            Ask("showInterstitial");
            interstitialLoaded = false;
        }
    }
}
