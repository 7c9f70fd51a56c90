using System;
using System.Collections.Generic;

namespace Cyvatix.Core
{
   public static class ListExtensions
   {
      /// <summary>
      /// Takes the item at fromIndex out and puts it back at toIndex, or at the end when toIndex is
      /// past it.
      /// </summary>
      public static void Move<T>(this List<T> list, int fromIndex, int toIndex)
      {
         var item = list[fromIndex];
         list.RemoveAt(fromIndex);
         list.Insert(Math.Min(toIndex, list.Count), item);
      }
   }
}
