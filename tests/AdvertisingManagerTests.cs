/*
 * Checks AdvertisingManager against the recording providers First, Second and Plain, mostly
 * through m_log, the calls they record in order, and through the results the manager raises. The
 * tests cover registration and priority order, which providers Connect keeps, and how banner,
 * interstitial and video calls move along the provider list when one fails or nothing is
 * registered.
 */
using System.Collections.Generic;
using Cyvatix.AdvertisingCore;
using Xunit;

namespace Tests
{
   public class AdvertisingManagerTests
   {
      private readonly List<string> m_log = new List<string>();
      private readonly AdvertisingManager m_manager = new AdvertisingManager();

      [Fact]
      public void PrioritiesReorderProvidersAndASecondInstanceOfAClassIsIgnored()
      {
         // The third provider is a second First instance; with three types and two distinct
         // classes the log expects six Connect calls, not nine.
         foreach (var provider in new Provider[] { new First { Log = m_log }, new Second { Log = m_log }, new First { Log = m_log } })
         {
            m_manager.RegisterBanner(provider);
            m_manager.RegisterInterstitial(provider);
            m_manager.RegisterVideo(provider);
         }

         // Unknown names are skipped; the Video list names only Second, yet First still connects
         // after it, so unlisted providers stay behind the listed ones.
         m_manager.SetBannerPriority(new[] { "Unknown", "Second", "First" });
         m_manager.SetInterstitialPriority(new[] { "Second", "First" });
         m_manager.SetVideoPriority(new[] { "Second" });
         m_manager.Connect();

         // Each type connects its own providers, so the same object is asked once for each type.
         Assert.Equal(new[] { "Second.Connect", "First.Connect", "Second.Connect", "First.Connect", "Second.Connect", "First.Connect" }, m_log);

         // With no providers registered, each priority setter logs through Debug instead of
         // reordering.
         var log = Provider.CaptureLog(() =>
         {
            var empty = new AdvertisingManager();
            empty.SetBannerPriority(new[] { "First" });
            empty.SetInterstitialPriority(new[] { "First" });
            empty.SetVideoPriority(new[] { "First" });
         });

         Assert.Contains("Нет зарегистрированной рекламы типа Banner.", log);
         Assert.Contains("Нет зарегистрированной рекламы типа Interstitial.", log);
         Assert.Contains("Нет зарегистрированной рекламы Video.", log);
      }

      [Fact]
      public void ConnectKeepsProvidersThatConnectedOrNeedNoConnectionAndReportsOnce()
      {
         var results = new List<ConnectionResult>();
         m_manager.ConnectResult += (sender, e) => { results.Add(e.Result); };

         // Plain implements no IConnection, so it never gets a Connect call yet counts as
         // connected for interstitials.
         m_manager.RegisterBanner(new First { Log = m_log, Connects = false });
         m_manager.RegisterInterstitial(new Plain { Log = m_log });
         m_manager.RegisterVideo(new Second { Log = m_log });
         m_manager.Connect();

         // A single ConnectResult covers all three types.
         var result = Assert.Single(results);
         Assert.False(result.BannerConnected);
         Assert.True(result.InterstitialConnected);
         Assert.True(result.VideoConnected);
         Assert.Equal(new[] { "First.Connect", "Second.Connect" }, m_log);
      }

      [Fact]
      public void ShowBannerFallsBackToTheNextAndHideBannerUsesTheCurrent()
      {
         var results = new List<ActionResultEventArgs>();
         m_manager.BannerShowResult += (sender, e) => { results.Add(e); };

         // Nothing is registered yet, so the show fails with the message checked below.
         m_manager.ShowBanner("top");

         var first = new First { Log = m_log, Succeeds = false };
         var second = new Second { Log = m_log };
         m_manager.RegisterBanner(first);
         m_manager.RegisterBanner(second);
         m_manager.Connect();
         m_log.Clear();

         // First fails and Second succeeds, and subscribers see only the one successful result.
         m_manager.ShowBanner("top");
         // Hide goes to Second, the provider whose show succeeded.
         m_manager.HideBanner("top");
         second.Succeeds = false;
         // This show starts at Second and fails with no provider after it; the next show tries
         // First and then Second.
         m_manager.ShowBanner("top");
         m_manager.ShowBanner("top");

         Assert.Equal("Нет подключенной площадки для показа баннера", results[0].Message);
         Assert.Equal(new[] { false, true, false, false }, results.ConvertAll((ActionResultEventArgs e) => { return e.Success; }));
         Assert.Equal("top", results[1].Alias);
         Assert.Equal(new[] { "First.ShowBanner", "Second.ShowBanner", "Second.HideBanner", "Second.ShowBanner", "First.ShowBanner", "Second.ShowBanner" }, m_log);
      }

      [Fact]
      public void LoadInterstitialFallsBackAndShowReportsTheProvidersResult()
      {
         var loads = new List<LoadingResult>();
         var shows = new List<ActionResultEventArgs>();
         m_manager.InterstitialLoadResult += (sender, e) => { loads.Add(e.Result); };
         m_manager.InterstitialShowResult += (sender, e) => { shows.Add(e); };

         // With no providers, the load reports NoConnection and the show fails with the message
         // checked below.
         m_manager.LoadInterstitial("level");
         m_manager.ShowInterstitial("level");

         var second = new Second { Log = m_log };
         m_manager.RegisterInterstitial(new First { Log = m_log, Succeeds = false });
         m_manager.RegisterInterstitial(second);
         m_manager.Connect();
         m_log.Clear();

         m_manager.LoadInterstitial("level");
         m_manager.ShowInterstitial("level");
         second.Succeeds = false;
         // The load starts at Second, which fails with nothing after it, giving NoAdvertising; the
         // show that follows goes to First.
         m_manager.LoadInterstitial("level");
         m_manager.ShowInterstitial("level");

         Assert.Equal(new[] { LoadingResult.NoConnection, LoadingResult.Success, LoadingResult.NoAdvertising }, loads);
         Assert.Equal("Нет подключенной площадки для показа полноэкранной рекламы", shows[0].Message);
         Assert.Equal(new[] { false, true, false }, shows.ConvertAll((ActionResultEventArgs e) => { return e.Success; }));
         Assert.Equal(new[] { "First.LoadInterstitial", "Second.LoadInterstitial", "Second.ShowInterstitial", "Second.LoadInterstitial", "First.ShowInterstitial" }, m_log);
      }

      [Fact]
      public void LoadVideoFallsBackAndShowReportsTheProvidersResult()
      {
         var loads = new List<LoadingResult>();
         var shows = new List<ActionResultEventArgs>();
         m_manager.VideoLoadResult += (sender, e) => { loads.Add(e.Result); };
         m_manager.VideoShowResult += (sender, e) => { shows.Add(e); };

         m_manager.LoadVideo("bonus");
         m_manager.ShowVideo("bonus");

         var second = new Second { Log = m_log };
         m_manager.RegisterVideo(new First { Log = m_log, Succeeds = false });
         m_manager.RegisterVideo(second);
         m_manager.Connect();
         m_log.Clear();

         m_manager.LoadVideo("bonus");
         m_manager.ShowVideo("bonus");
         second.Succeeds = false;
         m_manager.LoadVideo("bonus");
         m_manager.ShowVideo("bonus");

         // Connecting again after the load fell back to Second, which no longer connects.
         second.Succeeds = true;
         // First fails this load, and Second, succeeding again, takes it.
         m_manager.LoadVideo("bonus");
         second.Connects = false;
         // This Connect drops Second, so the show goes to First, which still fails.
         m_manager.Connect();
         m_manager.ShowVideo("bonus");

         // The first three loads match the interstitial test; the fourth succeeds through Second.
         Assert.Equal(new[] { LoadingResult.NoConnection, LoadingResult.Success, LoadingResult.NoAdvertising, LoadingResult.Success }, loads);
         Assert.Equal("Нет подключенной площадки для показа видео рекламы", shows[0].Message);
         Assert.Equal(new[] { false, true, false, false }, shows.ConvertAll((ActionResultEventArgs e) => { return e.Success; }));
         Assert.Equal(new[] { "First.LoadVideo", "Second.LoadVideo", "Second.ShowVideo", "Second.LoadVideo", "First.ShowVideo", "First.LoadVideo", "Second.LoadVideo", "First.Connect", "Second.Connect", "First.ShowVideo" }, m_log);
      }
   }
}
