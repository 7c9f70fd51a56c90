/*
 * Video provider contract: load an alias, then show it, with outcomes raised through
 * VideoLoadResult and VideoShowResult.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
   public interface IVideo
   {
      event EventHandler<ActionResultEventArgs> VideoLoadResult;

      event EventHandler<ActionResultEventArgs> VideoShowResult;

      void LoadVideo(string alias);

      void ShowVideo(string alias);
   }
}
