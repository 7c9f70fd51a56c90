// Stand-in for the Unity engine, which can't be had here: only the members this project calls.
using System;

namespace UnityEngine
{
   /// <summary>
   /// Writes log lines to the console's error stream.
   /// </summary>
   public static class Debug
   {
      public static void LogWarning(object message)
      {
         Console.Error.WriteLine("Warning: " + message);
      }

      public static void LogError(object message)
      {
         Console.Error.WriteLine("Error: " + message);
      }
   }

   [AttributeUsage(AttributeTargets.Field)]
   public sealed class SerializeField : Attribute
   {
   }

   public enum NetworkReachability
   {
      NotReachable,
      ReachableViaLocalAreaNetwork
   }

   public static class Application
   {
      private static NetworkReachability m_internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

      /// <summary>
      /// Reachable unless a caller sets it otherwise; Unity itself has no setter.
      /// </summary>
      public static NetworkReachability internetReachability
      {
         get { return m_internetReachability; }
         set { m_internetReachability = value; }
      }
   }

   public class Object
   {
      /// <summary>
      /// There are no scenes here, so every object already outlives a scene load.
      /// </summary>
      public static void DontDestroyOnLoad(Object target)
      {
      }
   }

   public class Component : Object
   {
   }

   public class GameObject : Object
   {
      public GameObject(string name)
      {
      }

      public T AddComponent<T>() where T : Component, new()
      {
         return new T();
      }
   }

   public class MonoBehaviour : Component
   {
      public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
      {
         return EngineLoop.Start(routine);
      }
   }
}
