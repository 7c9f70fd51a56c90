using System;
using System.Collections.Generic;
using System.IO;
using Cyvatix.AdvertisingCore;
using Cyvatix.Core;
using Xunit;

// The engine and SDK stand-ins keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
   /// <summary>
   /// A game's provider of every ad type that needs no connection: it answers each call at once
   /// with Succeeds and writes "Class.Call" to Log.
   /// </summary>
   public class Provider : IBanner, IInterstitial, IVideo
   {
      public List<string> Log = new List<string>();
      public bool Succeeds = true;

      public event EventHandler<ActionResultEventArgs> BannerShowResult;

      public event EventHandler<ActionResultEventArgs> InterstitialLoadResult;

      public event EventHandler<ActionResultEventArgs> InterstitialShowResult;

      public event EventHandler<ActionResultEventArgs> VideoLoadResult;

      public event EventHandler<ActionResultEventArgs> VideoShowResult;

      public void ShowBanner(string alias)
      {
         Answer(BannerShowResult, "ShowBanner", alias);
      }

      public void HideBanner(string alias)
      {
         Log.Add(GetType().Name + ".HideBanner");
      }

      public void LoadInterstitial(string alias)
      {
         Answer(InterstitialLoadResult, "LoadInterstitial", alias);
      }

      public void ShowInterstitial(string alias)
      {
         Answer(InterstitialShowResult, "ShowInterstitial", alias);
      }

      public void LoadVideo(string alias)
      {
         Answer(VideoLoadResult, "LoadVideo", alias);
      }

      public void ShowVideo(string alias)
      {
         Answer(VideoShowResult, "ShowVideo", alias);
      }

      private void Answer(EventHandler<ActionResultEventArgs> handler, string call, string alias)
      {
         Log.Add(GetType().Name + "." + call);
         handler.SafeInvoke(this, new ActionResultEventArgs(Succeeds, alias, string.Empty));
      }

      /// <summary>
      /// Runs the action and returns what it logged through UnityEngine.Debug.
      /// </summary>
      public static string CaptureLog(Action action)
      {
         var console = Console.Error;
         var writer = new StringWriter();
         Console.SetError(writer);

         try
         {
            action();
         }
         finally
         {
            Console.SetError(console);
         }

         return writer.ToString();
      }
   }

   /// <summary>
   /// A provider that connects first and answers Connect at once with Connects.
   /// </summary>
   public class ConnectingProvider : Provider, IConnection
   {
      public bool Connects = true;

      public event EventHandler<ResultEventArgs> ConnectResult;

      public void Connect()
      {
         Log.Add(GetType().Name + ".Connect");
         ConnectResult.SafeInvoke(this, new ResultEventArgs(Connects, string.Empty));
      }
   }

   public class First : ConnectingProvider { }

   public class Second : ConnectingProvider { }

   public class Plain : Provider { }
}
