/*
 * Coordinates several ad networks for each ad kind (banner, interstitial and video) behind one
 * entry point. Networks are registered per kind and reordered by class name through the priority
 * setters. Connect walks the registered lists one network at a time, waiting for each
 * IConnection's answer before starting the next, and builds the connected lists that loads and
 * shows use. Loads and banner shows fall back along the connected list on failure. The index of
 * each kind stays on the last network that succeeded, so a show after a load goes to the network
 * that loaded.
 */
using System;
using System.Collections.Generic;
using Cyvatix.Core;
using UnityEngine;

namespace Cyvatix.AdvertisingCore
{
   public class AdvertisingManager
   {
      #region Fields

      /// <summary>
      /// Seconds a network may take to answer before its own timer reports failure;
      /// AdColonyWrapper's connect and load timers read it when they start, so a change affects
      /// only timers started afterwards.
      /// </summary>
      public static int TIMEOUT = 30;

      /// <summary>
      /// Everything registered, in priority order; Connect tries the networks in this order.
      /// </summary>
      private List<IBanner> m_registeredBannersList;
      private List<IInterstitial> m_registeredInterstitialsList;
      private List<IVideo> m_registeredVideosList;

      /// <summary>
      /// Rebuilt on every Connect with the networks that connected or need no connection, in
      /// registration order; loads and shows index into these lists.
      /// </summary>
      private List<IBanner> m_connectionBannersList;
      private List<IInterstitial> m_connectionInterstitialsList;
      private List<IVideo> m_connectionVideosList;

      /// <summary>
      /// Position in the connected list that the next load or show uses; it advances on failure and
      /// goes back to 0 after the last network fails.
      /// </summary>
      private int m_currentBannerIndex;
      private int m_currentInterstitialIndex;
      private int m_currentVideoIndex;

      /// <summary>
      /// Position of the registered network whose connection is in progress.
      /// </summary>
      private int m_connectionBannerIndex;
      private int m_connectionInterstitialIndex;
      private int m_connectionVideoIndex;

      /// <summary>
      /// Which kind Connect is working on: 0 banners, 1 interstitials, 2 videos, 3 finished.
      /// </summary>
      private int m_currentConnectionStep;

      /// <summary>
      /// Blocks a second Connect until the current one has raised its result.
      /// </summary>
      private bool m_connecting;

      #endregion

      #region Events

      public event EventHandler<ActionResultEventArgs> BannerShowResult;

      public event EventHandler<ActionResultEventArgs> InterstitialShowResult;

      public event EventHandler<LoadingResultEventArgs> InterstitialLoadResult;

      public event EventHandler<ActionResultEventArgs> VideoShowResult;

      public event EventHandler<LoadingResultEventArgs> VideoLoadResult;

      public event EventHandler<ConnectionResultEventArgs> ConnectResult;

      #endregion

      #region Properties

      public static AdvertisingManager Instance { get { return Singleton<AdvertisingManager>.Instance; } }

      #endregion

      #region Public

      public void Connect()
      {
         if (m_connecting)
         {
            Debug.LogWarning("Процесс подключения уже запущен.");
            return;
         }

         m_connecting = true;

         m_connectionBannerIndex = 0;
         m_connectionInterstitialIndex = 0;
         m_connectionVideoIndex = 0;

         // The lists below are rebuilt and may come out shorter, so fallback starts from the first.
         m_currentBannerIndex = 0;
         m_currentInterstitialIndex = 0;
         m_currentVideoIndex = 0;

         m_connectionBannersList = new List<IBanner>();
         m_connectionInterstitialsList = new List<IInterstitial>();
         m_connectionVideosList = new List<IVideo>();

         // The walk continues through callbacks, so this returns once the first asynchronous
         // connection request is sent, or after the whole run if every answer comes synchronously.
         ConnectionNextStep(m_currentConnectionStep);
      }

      /// <summary>
      /// Dispatches on the step number. Step 3 clears the run state and raises ConnectResult, where
      /// a kind counts as connected when at least one of its networks reached the connected list.
      /// For example, two banners with one connected, no interstitials and one video that needs no
      /// connection give (true, false, true).
      /// </summary>
      private void ConnectionNextStep(int index)
      {
         switch (index)
         {
            case 0:
               ConnectionBanners();
               break;
            case 1:
               ConnectionInterstitial();
               break;
            case 2:
               ConnectionVideo();
               break;
            case 3:
               // Reset so the next Connect starts again with banners.
               m_currentConnectionStep = 0;
               m_connecting = false;

               bool bannerConnected = m_connectionBannersList.Count > 0;
               bool interstitialConnected = m_connectionInterstitialsList.Count > 0;
               bool videoConnected = m_connectionVideosList.Count > 0;

               var connectionResult = new ConnectionResult(bannerConnected, interstitialConnected, videoConnected);

               ConnectResult.SafeInvoke(this, new ConnectionResultEventArgs(connectionResult));
               break;
            default:
               break;
         }
      }

      /// <summary>
      /// Advances through the registered banners. A network that implements IConnection is asked to
      /// connect, and the walk resumes in OnBannerConnectResult. A network without IConnection is
      /// taken as connected, and the walk continues directly by recursion.
      /// </summary>
      private void ConnectionBanners()
      {
         if (m_registeredBannersList == null || m_registeredBannersList.Count == 0 || m_connectionBannerIndex >= m_registeredBannersList.Count)
         {
            // Post-increment passes the step value from before the increment. The first banner
            // exit passes 0 (counter 1) and re-enters this method, which exits again and passes 1
            // (counter 2), starting interstitials. Their exit passes 2 (counter 3), starting
            // videos, and the video exit passes 3 (counter 4), which raises the result.
            ConnectionNextStep(m_currentConnectionStep++);

            return;
         }

         var banner = m_registeredBannersList[m_connectionBannerIndex];
         var connection = banner as IConnection;

         if (connection != null)
         {
            connection.ConnectResult += OnBannerConnectResult;
            connection.Connect();
         }
         else
         {
            // Contains keeps a banner from being listed twice within one run.
            if (!m_connectionBannersList.Contains(banner))
            {
               m_connectionBannersList.Add(banner);
            }

            m_connectionBannerIndex++;
            ConnectionBanners();
         }
      }

      private void ConnectionInterstitial()
      {
         if (m_registeredInterstitialsList == null || m_registeredInterstitialsList.Count == 0 || m_connectionInterstitialIndex >= m_registeredInterstitialsList.Count)
         {
            // Reached with the counter at 2, so this call passes 2 and starts the video phase.
            ConnectionNextStep(m_currentConnectionStep++);

            return;
         }

         var interstitial = m_registeredInterstitialsList[m_connectionInterstitialIndex];
         var connection = interstitial as IConnection;

         if (connection != null)
         {
            connection.ConnectResult += OnInterstitialConnectResult;
            connection.Connect();
         }
         else
         {
            m_connectionInterstitialIndex++;

            if (!m_connectionInterstitialsList.Contains(interstitial))
            {
               m_connectionInterstitialsList.Add(interstitial);
            }

            ConnectionInterstitial();
         }
      }

      private void ConnectionVideo()
      {
         if (m_registeredVideosList == null || m_registeredVideosList.Count == 0 || m_connectionVideoIndex >= m_registeredVideosList.Count)
         {
            // Reached with the counter at 3; passing 3 raises the result, and case 3 puts the
            // counter back to 0.
            ConnectionNextStep(m_currentConnectionStep++);

            return;
         }

         var video = m_registeredVideosList[m_connectionVideoIndex];
         var connection = video as IConnection;

         if (connection != null)
         {
            connection.ConnectResult += OnVideoConnectResult;
            connection.Connect();
         }
         else
         {
            m_connectionVideoIndex++;

            m_connectionVideosList.Add(video);

            ConnectionVideo();
         }
      }

      /// <summary>
      /// Unsubscribes first, so a later answer from the same network is not handled. A failed
      /// network is left out of the connected list, and the walk moves to the next banner whatever
      /// the outcome.
      /// </summary>
      private void OnBannerConnectResult(object sender, ResultEventArgs e)
      {
         var connection = sender as IConnection;

         if (connection != null)
         {
            connection.ConnectResult -= OnBannerConnectResult;

            if (e.Success)
            {
               var banner = sender as IBanner;

               if (banner != null && !m_connectionBannersList.Contains(banner))
               {
                  m_connectionBannersList.Add(banner);
               }
            }
         }

         m_connectionBannerIndex++;
         ConnectionBanners();
      }

      /// <summary>
      /// Same steps as the banner handler, for interstitials.
      /// </summary>
      private void OnInterstitialConnectResult(object sender, ResultEventArgs e)
      {
         var connection = sender as IConnection;

         if (connection != null)
         {
            connection.ConnectResult -= OnInterstitialConnectResult;

            if (e.Success)
            {
               var interstitial = sender as IInterstitial;

               if (interstitial != null && !m_connectionInterstitialsList.Contains(interstitial))
               {
                  m_connectionInterstitialsList.Add(interstitial);
               }
            }
         }

         m_connectionInterstitialIndex++;
         ConnectionInterstitial();
      }

      /// <summary>
      /// Same steps as the banner handler, for videos.
      /// </summary>
      private void OnVideoConnectResult(object sender, ResultEventArgs e)
      {
         var connection = sender as IConnection;

         if (connection != null)
         {
            connection.ConnectResult -= OnVideoConnectResult;

            if (e.Success)
            {
               var video = sender as IVideo;

               if (video != null && !m_connectionVideosList.Contains(video))
               {
                  m_connectionVideosList.Add(video);
               }
            }
         }

         m_connectionVideoIndex++;
         ConnectionVideo();
      }

      /// <summary>
      /// Registration is unique by short class name, so a second instance of an already registered
      /// class is ignored, and new networks go to the end of the order. Registering after Connect
      /// takes effect only on the next Connect.
      /// </summary>
      public void RegisterBanner(IBanner advertising)
      {
         if (m_registeredBannersList == null)
         {
            m_registeredBannersList = new List<IBanner>();
         }

         if (m_registeredBannersList.Exists((IBanner banner) => { return banner.GetType().Name == advertising.GetType().Name; }))
         {
            return;
         }

         m_registeredBannersList.Add(advertising);
      }

      /// <summary>
      /// Applies the array position by position, handing each matching entry to Move with target i.
      /// Names that match no registered class are skipped but still use up their position. This
      /// takes effect on the next Connect, because shows use the connected list.
      /// </summary>
      public void SetBannerPriority(string[] priorities)
      {
         if (m_registeredBannersList == null || m_registeredBannersList.Count <= 0)
         {
            Debug.LogError("Нет зарегистрированной рекламы типа Banner.");

            return;
         }

         for (int i = 0; i < priorities.Length; i++)
         {
            var item = priorities[i];
            var index = m_registeredBannersList.FindIndex((IBanner banner) => { return banner.GetType().Name == item; });

            if (index >= 0)
            {
               m_registeredBannersList.Move(index, i);
            }
         }
      }

      /// <summary>
      /// Tries the network at the current banner index; a failure reported to OnBannerShowResult
      /// retries with the next connected network.
      /// </summary>
      public void ShowBanner(string alias)
      {
         if (m_connectionBannersList != null && m_connectionBannersList.Count > 0)
         {
            var banner = m_connectionBannersList[m_currentBannerIndex];
            banner.BannerShowResult += OnBannerShowResult;
            banner.ShowBanner(alias);
         }
         else
         {
            string message = "Нет подключенной площадки для показа баннера";
            BannerShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

            Debug.LogWarning(message);
         }
      }

      /// <summary>
      /// Hides on the network at the current index, which is the one that last showed successfully,
      /// or the first after a fallback that ran out.
      /// </summary>
      public void HideBanner(string alias)
      {
         if (m_connectionBannersList != null && m_connectionBannersList.Count > 0)
         {
            var banner = m_connectionBannersList[m_currentBannerIndex];
            banner.HideBanner(alias);
         }
      }

      /// <summary>
      /// Fallback with three connected banners: index 0 fails, the index becomes 1 and ShowBanner
      /// retries. If 1 succeeds, the index stays at 1 for later shows. If 1 and 2 fail as well, a
      /// failure is raised and the index goes back to 0.
      /// </summary>
      private void OnBannerShowResult(object sender, ActionResultEventArgs e)
      {
         var banner = sender as IBanner;

         if (banner == null)
         {
            throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IBanner).FullName, sender.GetType().FullName));
         }

         banner.BannerShowResult -= OnBannerShowResult;

         if (e.Success)
         {
            // The success is raised again with this manager as sender and an empty message.
            BannerShowResult.SafeInvoke(this, new ActionResultEventArgs(true, e.Alias, string.Empty));
         }
         else if (m_currentBannerIndex < m_connectionBannersList.Count - 1)
         {
            m_currentBannerIndex++;

            ShowBanner(e.Alias);
         }
         else
         {
            BannerShowResult.SafeInvoke(this, new ActionResultEventArgs(false, e.Alias, string.Empty));

            m_currentBannerIndex = 0;
         }
      }

      public void RegisterInterstitial(IInterstitial advertising)
      {
         if (m_registeredInterstitialsList == null)
         {
            m_registeredInterstitialsList = new List<IInterstitial>();
         }

         if (m_registeredInterstitialsList.Exists((IInterstitial inter) => { return inter.GetType().Name == advertising.GetType().Name; }))
         {
            return;
         }

         m_registeredInterstitialsList.Add(advertising);
      }

      public void SetInterstitialPriority(string[] priorities)
      {
         if (m_registeredInterstitialsList == null || m_registeredInterstitialsList.Count <= 0)
         {
            Debug.LogError("Нет зарегистрированной рекламы типа Interstitial.");

            return;
         }

         for (int i = 0; i < priorities.Length; i++)
         {
            var item = priorities[i];
            var index = m_registeredInterstitialsList.FindIndex((IInterstitial inter) => { return inter.GetType().Name == item; });

            if (index >= 0)
            {
               m_registeredInterstitialsList.Move(index, i);
            }
         }
      }

      /// <summary>
      /// NoConnection means no network is connected at all; NoAdvertising from the handler means
      /// every connected network from the current index onward failed.
      /// </summary>
      public void LoadInterstitial(string alias)
      {
         if (m_connectionInterstitialsList != null && m_connectionInterstitialsList.Count > 0)
         {
            var interstitial = m_connectionInterstitialsList[m_currentInterstitialIndex];
            interstitial.InterstitialLoadResult += OnInterstitialLoadResult;
            interstitial.LoadInterstitial(alias);
         }
         else
         {
            InterstitialLoadResult.SafeInvoke(this, new LoadingResultEventArgs(alias, LoadingResult.NoConnection));
         }
      }

      public void ShowInterstitial(string alias)
      {
         if (m_connectionInterstitialsList != null && m_connectionInterstitialsList.Count > 0)
         {
            // Uses the current index, which the load fallback left on the network that loaded;
            // shows have no fallback of their own.
            var interstitial = m_connectionInterstitialsList[m_currentInterstitialIndex];
            interstitial.InterstitialShowResult += OnInterstitialShowResult;
            interstitial.ShowInterstitial(alias);
         }
         else
         {
            string message = "Нет подключенной площадки для показа полноэкранной рекламы";
            InterstitialShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

            Debug.LogWarning(message);
         }
      }

      private void OnInterstitialShowResult(object sender, ActionResultEventArgs e)
      {
         var interstitial = sender as IInterstitial;

         if (interstitial == null)
         {
            throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IInterstitial).FullName, sender.GetType().FullName));
         }

         interstitial.InterstitialShowResult -= OnInterstitialShowResult;

         // The network's event data is passed on unchanged; only the sender becomes this manager.
         InterstitialShowResult.SafeInvoke(this, e);
      }

      /// <summary>
      /// Same fallback as banners; reaching the end resets the index to 0, so the next load starts
      /// over with the first network.
      /// </summary>
      private void OnInterstitialLoadResult(object sender, ActionResultEventArgs e)
      {
         var interstitial = sender as IInterstitial;

         if (interstitial == null)
         {
            throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IInterstitial).FullName, sender.GetType().FullName));
         }

         interstitial.InterstitialLoadResult -= OnInterstitialLoadResult;

         if (e.Success)
         {
            InterstitialLoadResult.SafeInvoke(this, new LoadingResultEventArgs(e.Alias, LoadingResult.Success));
         }
         else if (m_currentInterstitialIndex < m_connectionInterstitialsList.Count - 1)
         {
            m_currentInterstitialIndex++;

            LoadInterstitial(e.Alias);
         }
         else
         {
            InterstitialLoadResult.SafeInvoke(this, new LoadingResultEventArgs(e.Alias, LoadingResult.NoAdvertising));

            m_currentInterstitialIndex = 0;
         }
      }

      /// <summary>
      /// Same registration rule as banners: one instance per class name.
      /// </summary>
      public void RegisterVideo(IVideo advertising)
      {
         if (m_registeredVideosList == null)
         {
            m_registeredVideosList = new List<IVideo>();
         }

         if (m_registeredVideosList.Exists((IVideo video) => { return video.GetType().Name == advertising.GetType().Name; }))
         {
            return;
         }

         m_registeredVideosList.Add(advertising);
      }

      /// <summary>
      /// Same ordering rule as SetBannerPriority, applied to the video list.
      /// </summary>
      public void SetVideoPriority(string[] priorities)
      {
         if (m_registeredVideosList == null || m_registeredVideosList.Count <= 0)
         {
            Debug.LogError("Нет зарегистрированной рекламы Video.");

            return;
         }

         for (int i = 0; i < priorities.Length; i++)
         {
            var item = priorities[i];
            var index = m_registeredVideosList.FindIndex((IVideo video) => { return video.GetType().Name == item; });

            if (index >= 0)
            {
               m_registeredVideosList.Move(index, i);
            }
         }
      }

      /// <summary>
      /// Same flow as interstitial loading: a failure reported to OnVideoLoadResult moves to the
      /// next connected network and calls this again.
      /// </summary>
      public void LoadVideo(string alias)
      {
         if (m_connectionVideosList != null && m_connectionVideosList.Count > 0)
         {
            var video = m_connectionVideosList[m_currentVideoIndex];
            video.VideoLoadResult += OnVideoLoadResult;

            video.LoadVideo(alias);
         }
         else
         {
            VideoLoadResult.SafeInvoke(this, new LoadingResultEventArgs(alias, LoadingResult.NoConnection));
         }
      }

      public void ShowVideo(string alias)
      {
         if (m_connectionVideosList != null && m_connectionVideosList.Count > 0)
         {
            // Show goes to the network the last load left current, which is the one that loaded
            // when the load succeeded.
            var video = m_connectionVideosList[m_currentVideoIndex];
            video.VideoShowResult += OnVideoShowResult;

            video.ShowVideo(alias);
         }
         else
         {
            string message = "Нет подключенной площадки для показа видео рекламы";
            VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, message));

            Debug.LogWarning(message);
         }
      }

      private void OnVideoLoadResult(object sender, ActionResultEventArgs e)
      {
         var video = sender as IVideo;

         if (video == null)
         {
            throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IVideo).FullName, sender.GetType().FullName));
         }

         video.VideoLoadResult -= OnVideoLoadResult;

         if (e.Success)
         {
            VideoLoadResult.SafeInvoke(this, new LoadingResultEventArgs(e.Alias, LoadingResult.Success));
         }
         else if (m_currentVideoIndex < m_connectionVideosList.Count - 1)
         {
            m_currentVideoIndex++;

            LoadVideo(e.Alias);
         }
         else
         {
            VideoLoadResult.SafeInvoke(this, new LoadingResultEventArgs(e.Alias, LoadingResult.NoAdvertising));

            m_currentVideoIndex = 0;
         }
      }

      private void OnVideoShowResult(object sender, ActionResultEventArgs e)
      {
         var video = sender as IVideo;

         if (video == null)
         {
            throw new TypeNotExpectedException(string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IVideo).FullName, sender.GetType().FullName));
         }

         video.VideoShowResult -= OnVideoShowResult;

         VideoShowResult.SafeInvoke(this, e);
      }

      #endregion
   }
}
