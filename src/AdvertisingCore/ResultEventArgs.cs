/*
 * Carries a success flag and a message for a result event; ActionResultEventArgs adds the alias.
 */
using System;

namespace Cyvatix.AdvertisingCore
{
   public class ResultEventArgs : EventArgs
   {
      public ResultEventArgs(bool success, string message)
      {
         Success = success;
         Message = message;
      }

      public bool Success { get; private set; }

      public string Message { get; private set; }
   }
}
