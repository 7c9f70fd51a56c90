/*
 * Runs the AdColony video provider end to end: it registers a wrapper over a rewarded and a plain
 * alias with the shared AdvertisingManager, and prints each connect, load and show result the
 * manager raises. It connects, then loads and shows each alias in turn, calling EngineLoop.Step
 * after every call so that waiting coroutines get a frame to resume.
 */
using System;
using System.Collections.Generic;
using Cyvatix.AdColonyWrapper;
using Cyvatix.AdvertisingCore;
using UnityEngine;

namespace Example
{
   /// <summary>
   /// Does the game's part: registers AdColony as the video provider, connects, then loads and shows
   /// each video alias, stepping the engine stand-in between calls.
   /// </summary>
   public static class Program
   {
      public static void Main()
      {
         var settings = new AdColonySettings("example-app", new List<AdColonySettings.Video>
         {
            new AdColonySettings.Video("rewarded", "zone-rewarded", true),
            new AdColonySettings.Video("plain", "zone-plain", false)
         });

         var manager = AdvertisingManager.Instance;
         manager.RegisterVideo(new AdColonyWrapper(settings));

         manager.ConnectResult += (sender, e) =>
         {
            Console.WriteLine("ConnectResult: banner {0}, interstitial {1}, video {2}", e.Result.BannerConnected, e.Result.InterstitialConnected, e.Result.VideoConnected);
         };
         manager.VideoLoadResult += (sender, e) => { Console.WriteLine("VideoLoadResult: '{0}' {1}", e.Alias, e.Result); };
         manager.VideoShowResult += (sender, e) => { Console.WriteLine("VideoShowResult: '{0}' success {1}", e.Alias, e.Success); };

         manager.Connect();
         EngineLoop.Step(1f);

         foreach (var video in settings.Videos)
         {
            manager.LoadVideo(video.Alias);
            EngineLoop.Step(1f);

            manager.ShowVideo(video.Alias);
            EngineLoop.Step(1f);
         }

         // No Video entry has this alias, and the wrapper tests expect NoAdvertising for a load
         // like this.
         manager.LoadVideo("missing");
         EngineLoop.Step(1f);
      }
   }
}
