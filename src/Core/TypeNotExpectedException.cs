using System;

namespace Cyvatix.Core
{
   /// <summary>
   /// Thrown when an object is not of the type its handler expects.
   /// </summary>
   public class TypeNotExpectedException : Exception
   {
      public TypeNotExpectedException(string message) : base(message)
      {
      }
   }
}
