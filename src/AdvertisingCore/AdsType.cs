/*
 * Names the three ad kinds that match IBanner, IInterstitial and IVideo.
 */
namespace Cyvatix.AdvertisingCore
{
   public enum AdsType
   {
      Banner,
      Interstitial,
      Video
   }
}
