/*
 * Adapts the AdColony SDK to the IConnection and IVideo contracts. Connect configures the SDK once
 * with every zone listed in the settings and reports through ConnectResult. Each video alias then
 * gets its own VideoWrapper, which requests, holds and shows one interstitial ad. LoadVideo and
 * ShowVideo both require m_isConnected, so calls must go Connect, then LoadVideo for an alias,
 * then ShowVideo. Bad arguments and missing state are reported as failures through the events
 * rather than thrown; only a null settings object in the constructor throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdColony;
using Cyvatix.AdvertisingCore;
using Cyvatix.Core;
using Cyvatix.Tools;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cyvatix.AdColonyWrapper
{
   public class AdColonyWrapper : IConnection, IVideo
   {
      #region Fields

      private AdColonySettings m_settings;
      /// <summary>
      /// Set when the SDK answers the configuration request; the Connect timer polls it once a
      /// second and runs its timeout action only while it is still false.
      /// </summary>
      private bool _connectResponse;

      /// <summary>
      /// True only after a configuration answer with at least one zone; it guards LoadVideo and
      /// ShowVideo and makes a repeated Connect succeed at once.
      /// </summary>
      private bool m_isConnected;

      private readonly CoroutineQueue _coroutineQueue = new CoroutineQueue();
      /// <summary>
      /// One wrapper per alias, created on the first LoadVideo of that alias and reused by later
      /// loads and shows.
      /// </summary>
      private readonly Dictionary<string, VideoWrapper> m_videoWrappers = new Dictionary<string, VideoWrapper>();

      #endregion

      #region  Constructor

      public AdColonyWrapper(AdColonySettings settings)
      {
         if (settings == null)
         {
            throw new ArgumentNullException("settings", "Параметр 'settings' равен 'null'.");
         }

         m_settings = settings;
      }

      #endregion

      #region Public

      #region IConnection members

      public event EventHandler<ResultEventArgs> ConnectResult;

      public void Connect()
      {
         // A repeated Connect after success reports success synchronously and does not configure
         // the SDK again.
         if (m_isConnected)
         {
            Debug.LogWarning("Подключение уже было выполнено.");

            ConnectResult.SafeInvoke(this, new ResultEventArgs(true, string.Empty));

            return;
         }

         if (Application.internetReachability == NetworkReachability.NotReachable)
         {
            Debug.LogError("Сеть не доступна.");

            ConnectResult.SafeInvoke(this, new ResultEventArgs(false, string.Empty));

            return;
         }

         // Reset so a response flag left over from an earlier Connect does not suppress this
         // attempt's timeout.
         _connectResponse = false;

         // Every configured video zone goes into the single Configure call, so all aliases share
         // one SDK configuration.
         var zoneIds = m_settings.Videos.Select((AdColonySettings.Video video) => { return video.ZoneId; }).ToArray();

         var appOptions = new AppOptions();
         appOptions.AdOrientation = AdOrientationType.AdColonyOrientationPortrait;

         // The handler removes itself on the answer or the timeout, so a repeated Connect raises
         // ConnectResult once per configuration answer.
         Action<List<Zone>> onConfigurationCompleted = null;
         onConfigurationCompleted = (zones) =>
         {
            Ads.OnConfigurationCompleted -= onConfigurationCompleted;
            _connectResponse = true;

            // A null or empty zone list counts as a failed connection and clears m_isConnected.
            if (zones != null && zones.Count > 0)
            {
               m_isConnected = true;

               ConnectResult.SafeInvoke(this, new ResultEventArgs(true, string.Empty));
            }
            else
            {
               m_isConnected = false;

               ConnectResult.SafeInvoke(this, new ResultEventArgs(false, string.Empty));
            }
         };
         Ads.OnConfigurationCompleted += onConfigurationCompleted;

         // With TIMEOUT at 30 the coroutine waits up to 30 one-second steps; an answer at 4.5 s is
         // seen after the fifth wait, and the timeout action never runs.
         _coroutineQueue.Enqueue(Timer(AdvertisingManager.TIMEOUT, () =>
            {
               Ads.OnConfigurationCompleted -= onConfigurationCompleted;
               ConnectResult.SafeInvoke(this, new ResultEventArgs(false, "Timeout."));
            }));

         // Configure is called last, so the handler and the timer are already in place when the
         // request starts.
         Ads.Configure(m_settings.AppID, appOptions, zoneIds);
      }

      #endregion

      #region IVideo members

      public event EventHandler<ActionResultEventArgs> VideoShowResult;

      public event EventHandler<ActionResultEventArgs> VideoLoadResult;

      public void LoadVideo(string alias)
      {
         if (string.IsNullOrEmpty(alias))
         {
            Debug.LogError("Параметр 'alias' равен 'null'.");

            VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));

            return;
         }

         if (!m_isConnected)
         {
            Debug.LogError("Подключение не было выполнено.");

            VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));

            return;
         }

         // Settings are looked up only on the first load of an alias; an unknown alias stores
         // nothing, so a later call searches again.
         if (!m_videoWrappers.ContainsKey(alias))
         {
            var videoSettings = m_settings.Videos.Find((AdColonySettings.Video video) => { return video.Alias == alias; });

            if (videoSettings == null)
            {
               Debug.LogWarning(string.Format("Настройки видео рекламы с псевдонимом '{0}' не найдены.", alias));

               VideoLoadResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));

               return;
            }

            var videoWrapper = new VideoWrapper(this, videoSettings);
            m_videoWrappers.Add(alias, videoWrapper);
         }

         // The result arrives later through this object's VideoLoadResult, which the wrapper
         // raises.
         m_videoWrappers[alias].Load();
      }

      public void ShowVideo(string alias)
      {
         if (string.IsNullOrEmpty(alias))
         {
            Debug.LogError("Параметр 'alias' равен 'null'.");

            VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));

            return;
         }

         if (!m_isConnected)
         {
            Debug.LogError("Подключение не было выполнено.");

            VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));

            return;
         }

         // A wrapper exists only after LoadVideo found settings for the alias; whether its ad is
         // actually ready is checked inside Show.
         if (!m_videoWrappers.ContainsKey(alias))
         {
            Debug.LogWarning(string.Format("Полноэкранная реклама с псевдонимом '{0}' не загружена.", alias));

            VideoShowResult.SafeInvoke(this, new ActionResultEventArgs(false, alias, string.Empty));

            return;
         }

         m_videoWrappers[alias].Show();
      }

      #endregion

      #endregion

      #region Private

      /// <summary>
      /// Counts whole seconds rather than measuring elapsed time and stops early once
      /// _connectResponse is set. The action runs only if no answer arrived within delay seconds; a
      /// delay of zero or less checks at once without waiting.
      /// </summary>
      private IEnumerator Timer(int delay, Action timeoutAction)
      {
         var seconds = 0;
         while (seconds < delay && _connectResponse == false)
         {
            ++seconds;

            yield return new WaitForSeconds(1f);
         }

         if (_connectResponse == false)
         {
            timeoutAction();
         }
      }

      #endregion

      /// <summary>
      /// Runs the request and show cycle for one alias. Load subscribes to the SDK's global request
      /// events and starts a timeout, and the matching callback stores the ad and unsubscribes.
      /// Show plays the ad and waits for the close or reward event before reporting through the
      /// parent's events.
      /// </summary>
      class VideoWrapper
      {
         #region Fields

         private readonly AdColonyWrapper _parent;
         private readonly AdColonySettings.Video _settings;

         private InterstitialAd _ad;
         /// <summary>
         /// Set by either request callback; LoadingTimer polls it to decide whether to report a
         /// timeout.
         /// </summary>
         private bool _isResponsed;

         private readonly CoroutineQueue _coroutineQueue = new CoroutineQueue();

         #endregion

         #region Properties

         /// <summary>
         /// An ad counts as loaded only while the SDK has not marked it expired, so an ad that
         /// loaded earlier can still fail Show later.
         /// </summary>
         public bool IsLoaded { get { return _ad != null && !_ad.Expired; } }

         #endregion

         #region Constructor

         public VideoWrapper(AdColonyWrapper parent, AdColonySettings.Video settings)
         {
            _parent = parent;
            _settings = settings;
         }

         #endregion

         #region Public

         public void Load()
         {
            // The SDK callbacks are global, so while several wrappers load at once each keeps only
            // an ad of its own zone; a failure names no zone and reaches every loading wrapper.
            Ads.OnRequestInterstitial += OnRequestInterstitial;
            Ads.OnRequestInterstitialFailed += OnRequestInterstitialFailed;

            // Cleared before the timer is queued, because the timer checks it before its first
            // one-second wait.
            _isResponsed = false;
            // On timeout both handlers are removed and a failed load is reported; _ad keeps
            // whatever an earlier load stored.
            _coroutineQueue.Enqueue(LoadingTimer(AdvertisingManager.TIMEOUT, () =>
            {
               Ads.OnRequestInterstitial -= OnRequestInterstitial;
               Ads.OnRequestInterstitialFailed -= OnRequestInterstitialFailed;

               _parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, _settings.Alias, string.Empty));

               Debug.LogWarning(string.Format("Истекло время ожидания загрузки видео рекламы с псевдонимом '{0}'.", _settings.Alias));
            }));

            // Pre- and post-popups are turned off for every request.
            var options = new AdOptions() { ShowPrePopup = false, ShowPostPopup = false };
            Ads.RequestInterstitialAd(_settings.ZoneId, options);
         }

         #endregion

         #region Private

         private void OnRequestInterstitialFailed()
         {
            // Clearing _ad drops any ad from an earlier load, so IsLoaded turns false after a
            // failed reload.
            _ad = null;
            _isResponsed = true;

            Ads.OnRequestInterstitial -= OnRequestInterstitial;
            Ads.OnRequestInterstitialFailed -= OnRequestInterstitialFailed;

            _parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(false, _settings.Alias, string.Empty));
         }

         private void OnRequestInterstitial(InterstitialAd ad)
         {
            // Ads for other zones belong to other wrappers; returning here keeps this wrapper
            // subscribed and its timer running.
            if (ad.ZoneId != _settings.ZoneId)
            {
               return;
            }

            _ad = ad;
            _isResponsed = true;

            Ads.OnRequestInterstitial -= OnRequestInterstitial;
            Ads.OnRequestInterstitialFailed -= OnRequestInterstitialFailed;

            _parent.VideoLoadResult.SafeInvoke(_parent, new ActionResultEventArgs(true, _settings.Alias, string.Empty));
         }

         public void Show()
         {
            if (!IsLoaded)
            {
               Debug.LogWarning(string.Format("Видео реклама с псевдонимом '{0}' не загружена.", _settings.Alias));

               _parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(false, _settings.Alias, string.Empty));

               return;
            }

            // Rewarded videos finish on the reward event and report its success flag; other videos
            // finish when the ad closes and report success.
            if (_settings.Rewarded)
            {
               Ads.OnRewardGranted += OnRewardGranted;
            }
            else
            {
               Ads.OnClosed += OnClosed;
            }

            Ads.ShowAd(_ad);
         }

         private void OnClosed(InterstitialAd obj)
         {
            if (!_settings.Rewarded)
            {
               Ads.OnClosed -= OnClosed;

               _parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(true, _settings.Alias, string.Empty));
            }
         }

         private void OnRewardGranted(string zoneId, bool isSuccess, string name, int amount)
         {
            Ads.OnRewardGranted -= OnRewardGranted;

            _parent.VideoShowResult.SafeInvoke(_parent, new ActionResultEventArgs(isSuccess, _settings.Alias, string.Empty));
         }

         /// <summary>
         /// Same whole-second polling as the parent's Timer, but on this wrapper's own flag, so
         /// each alias times out on its own.
         /// </summary>
         private IEnumerator LoadingTimer(int delay, Action timeoutAction)
         {
            var seconds = 0;
            while (seconds < delay && _isResponsed == false)
            {
               ++seconds;

               yield return new WaitForSeconds(1f);
            }

            if (_isResponsed == false)
            {
               timeoutAction();
            }
         }

         #endregion
      }
   }
}
