/*
 * Interstitial provider contract: load, then show by alias, with each outcome raised through its
 * matching result event instead of a return value.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
   public interface IInterstitial
   {
      event EventHandler<ActionResultEventArgs> InterstitialLoadResult;

      event EventHandler<ActionResultEventArgs> InterstitialShowResult;

      void LoadInterstitial(string alias);

      void ShowInterstitial(string alias);
   }
}
