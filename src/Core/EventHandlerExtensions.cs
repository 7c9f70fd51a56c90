using System;

namespace Cyvatix.Core
{
   public static class EventHandlerExtensions
   {
      /// <summary>
      /// Raises the event only when it has handlers.
      /// </summary>
      public static void SafeInvoke<T>(this EventHandler<T> handler, object sender, T args)
      {
         if (handler != null)
         {
            handler(sender, args);
         }
      }
   }
}
