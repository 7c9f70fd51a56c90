// Stand-in for the AdColony SDK, an ad service that is not rebuilt here: only the members the
// wrapper calls. It answers at once from what it was given: the configured zones, and the ads it
// handed out.
using System;
using System.Collections.Generic;

namespace AdColony
{
   public static class Ads
   {
      private static readonly List<string> m_zoneIds = new List<string>();

      public static event Action<List<Zone>> OnConfigurationCompleted;

      public static event Action<InterstitialAd> OnRequestInterstitial;

      public static event Action OnRequestInterstitialFailed;

      public static event Action<InterstitialAd> OnClosed;

      public static event Action<string, bool, string, int> OnRewardGranted;

      /// <summary>
      /// Answers with one zone per zone id given.
      /// </summary>
      public static void Configure(string appId, AppOptions options, string[] zoneIds)
      {
         m_zoneIds.Clear();
         m_zoneIds.AddRange(zoneIds);

         var zones = m_zoneIds.ConvertAll((string zoneId) => { return new Zone(); });

         if (OnConfigurationCompleted != null)
         {
            OnConfigurationCompleted(zones);
         }
      }

      /// <summary>
      /// Answers with an ad of a configured zone, or fails for any other zone.
      /// </summary>
      public static void RequestInterstitialAd(string zoneId, AdOptions options)
      {
         if (!m_zoneIds.Contains(zoneId))
         {
            if (OnRequestInterstitialFailed != null)
            {
               OnRequestInterstitialFailed();
            }

            return;
         }

         if (OnRequestInterstitial != null)
         {
            OnRequestInterstitial(new InterstitialAd(zoneId));
         }
      }

      /// <summary>
      /// Uses the ad up, grants its reward and closes it.
      /// </summary>
      public static void ShowAd(InterstitialAd ad)
      {
         ad.Expired = true;

         if (OnRewardGranted != null)
         {
            OnRewardGranted(ad.ZoneId, true, string.Empty, 0);
         }

         if (OnClosed != null)
         {
            OnClosed(ad);
         }
      }
   }

   public class Zone
   {
      internal Zone()
      {
      }
   }

   public class InterstitialAd
   {
      internal InterstitialAd(string zoneId)
      {
         ZoneId = zoneId;
      }

      public string ZoneId { get; private set; }

      public bool Expired { get; internal set; }
   }

   public enum AdOrientationType
   {
      AdColonyOrientationPortrait
   }

   public class AppOptions
   {
      public AdOrientationType AdOrientation { get; set; }
   }

   public class AdOptions
   {
      public bool ShowPrePopup { get; set; }

      public bool ShowPostPopup { get; set; }
   }
}
