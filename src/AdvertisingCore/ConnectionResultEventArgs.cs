/*
 * Carries the outcome of AdvertisingManager.Connect as event data for ConnectResult: one flag per
 * ad kind, each true when at least one network of that kind ended up in the connected list.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
   public class ConnectionResultEventArgs : EventArgs
   {
      public ConnectionResultEventArgs(ConnectionResult result)
      {
         Result = result;
      }

      public ConnectionResult Result { get; private set; }
   }

   public class ConnectionResult
   {
      public ConnectionResult(bool bannerConnected, bool interstitialConnected, bool videoConnected)
      {
         BannerConnected = bannerConnected;
         InterstitialConnected = interstitialConnected;
         VideoConnected = videoConnected;
      }

      public bool BannerConnected { get; private set; }

      public bool InterstitialConnected { get; private set; }

      public bool VideoConnected { get; private set; }
   }
}
