/*
 * Tests AdColonyWrapper through an AdvertisingManager, with AdColony's Ads answering each
 * configure and ad request at once from the configured zone ids. xUnit makes a new instance for
 * each test, so each test gets a fresh wrapper and manager. The constructor registers the wrapper
 * as the sole video provider and records each ConnectResult the manager raises.
 */
using System.Collections.Generic;
using Cyvatix.AdColonyWrapper;
using Cyvatix.AdvertisingCore;
using UnityEngine;
using Xunit;

namespace Tests
{
   public class AdColonyWrapperTests
   {
      private readonly AdColonyWrapper m_wrapper = new AdColonyWrapper(new AdColonySettings("app", new List<AdColonySettings.Video>
      {
         new AdColonySettings.Video("rewarded", "zone-rewarded", true),
         new AdColonySettings.Video("plain", "zone-plain", false)
      }));

      private readonly AdvertisingManager m_manager = new AdvertisingManager();
      private readonly List<ConnectionResult> m_connections = new List<ConnectionResult>();

      public AdColonyWrapperTests()
      {
         m_manager.RegisterVideo(m_wrapper);
         m_manager.ConnectResult += (sender, e) => { m_connections.Add(e.Result); };
      }

      [Fact]
      public void ConnectAnsweredBySdkReportsVideoConnectedAndTheTimerRaisesNothingMore()
      {
         var wrapperResults = new List<ResultEventArgs>();
         m_wrapper.ConnectResult += (sender, e) => { wrapperResults.Add(e); };

         m_manager.Connect();
         // Stepping past TIMEOUT gives any timer that Connect started time to fire; the assertions
         // still expect the single result already raised.
         EngineLoop.Step(AdvertisingManager.TIMEOUT + 1);

         Assert.True(Assert.Single(m_connections).VideoConnected);
         Assert.True(Assert.Single(wrapperResults).Success);
      }

      [Fact]
      public void ConnectWithoutNetworkLogsAndLeavesVideoUnconnected()
      {
         // Reachability is static, so finally restores it for the tests that follow.
         Application.internetReachability = NetworkReachability.NotReachable;

         try
         {
            // CaptureLog collects what Debug writes to Console.Error during Connect.
            Assert.Contains("Сеть не доступна.", Provider.CaptureLog(m_manager.Connect));
         }
         finally
         {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
         }

         Assert.False(Assert.Single(m_connections).VideoConnected);
      }

      [Fact]
      public void LoadVideoSucceedsOnlyForAnAliasInTheSettings()
      {
         var loads = new List<LoadingResult>();
         m_manager.VideoLoadResult += (sender, e) => { loads.Add(e.Result); };
         m_manager.Connect();

         m_manager.LoadVideo("rewarded");
         m_manager.LoadVideo("missing");
         // Ads answers at once, so every result is in before the assertion; an empty alias matches
         // no Video entry, just like missing.
         m_manager.LoadVideo(string.Empty);

         Assert.Equal(new[] { LoadingResult.Success, LoadingResult.NoAdvertising, LoadingResult.NoAdvertising }, loads);
      }

      [Fact]
      public void LoadVideoThatTimedOutIgnoresTheLateAnswer()
      {
         var loads = new List<bool>();
         m_wrapper.VideoLoadResult += (sender, e) => { loads.Add(e.Success); };
         m_manager.Connect();

         // With no time to wait, the load times out before the SDK answers.
         var timeout = AdvertisingManager.TIMEOUT;
         AdvertisingManager.TIMEOUT = 0;

         // TIMEOUT is static and shared by every manager, so finally puts it back.
         try
         {
            m_manager.LoadVideo("plain");
         }
         finally
         {
            AdvertisingManager.TIMEOUT = timeout;
         }

         Assert.False(Assert.Single(loads));
      }

      [Fact]
      public void ShowVideoSucceedsOnceForEachLoadedAd()
      {
         var shows = new List<bool>();
         m_manager.VideoShowResult += (sender, e) => { shows.Add(e.Success); };
         m_manager.Connect();

         // Showing before any load expects false; a loaded ad serves a single show, so the second
         // show of plain fails until another load.
         m_manager.ShowVideo("plain");
         m_manager.LoadVideo("plain");
         m_manager.ShowVideo("plain");
         m_manager.ShowVideo("plain");
         m_manager.LoadVideo("rewarded");
         m_manager.ShowVideo("rewarded");

         Assert.Equal(new[] { false, true, false, true }, shows);
      }
   }
}
