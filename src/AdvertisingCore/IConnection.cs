using System;

namespace Cyvatix.AdvertisingCore
{
   /// <summary>
   /// A provider that has to connect before use; it answers every Connect through ConnectResult.
   /// </summary>
   public interface IConnection
   {
      event EventHandler<ResultEventArgs> ConnectResult;

      void Connect();
   }
}
