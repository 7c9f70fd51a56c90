/*
 * Banner provider contract: show and hide by alias, with show outcomes raised through
 * BannerShowResult.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
   public interface IBanner
   {
      event EventHandler<ActionResultEventArgs> BannerShowResult;

      void ShowBanner(string alias);

      void HideBanner(string alias);
   }
}
