/*
 * Event data for load results: the requested alias and a LoadingResult such as Success,
 * NoConnection or NoAdvertising.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
   public class LoadingResultEventArgs : EventArgs
   {
      public LoadingResultEventArgs(string alias, LoadingResult result)
      {
         Alias = alias;
         Result = result;
      }

      public string Alias { get; private set; }

      public LoadingResult Result { get; private set; }
   }
}
