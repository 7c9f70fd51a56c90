// Stand-in for Unity's coroutines and player loop: EngineLoop.Step does what a frame of the player
// loop does to coroutines; the example and the tests call it in place of the engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
   public sealed class WaitForSeconds
   {
      public WaitForSeconds(float seconds)
      {
         Seconds = seconds;
      }

      internal float Seconds { get; private set; }
   }

   public sealed class Coroutine
   {
      internal Coroutine(IEnumerator routine)
      {
         Routine = routine;
      }

      internal IEnumerator Routine { get; private set; }

      internal float ResumeTime { get; set; }

      internal bool Done { get; set; }

      /// <summary>
      /// After null on the next frame, after WaitForSeconds once its time has passed, after a
      /// Coroutine once that one has ended.
      /// </summary>
      internal bool CanResume(float time)
      {
         var waitFor = Routine.Current as Coroutine;

         return waitFor != null ? waitFor.Done : time >= ResumeTime;
      }
   }

   public static class EngineLoop
   {
      private static readonly List<Coroutine> m_running = new List<Coroutine>();
      private static float m_time;

      /// <summary>
      /// Advances engine time by one frame of the given seconds and resumes each coroutine that
      /// waited for it.
      /// </summary>
      public static void Step(float seconds)
      {
         m_time += seconds;

         foreach (var coroutine in m_running.ToArray())
         {
            if (coroutine.CanResume(m_time) && !Resume(coroutine))
            {
               m_running.Remove(coroutine);
            }
         }
      }

      /// <summary>
      /// Runs the routine at once up to its first yield.
      /// </summary>
      internal static Coroutine Start(IEnumerator routine)
      {
         var coroutine = new Coroutine(routine);

         if (Resume(coroutine))
         {
            m_running.Add(coroutine);
         }

         return coroutine;
      }

      /// <summary>
      /// Runs the routine up to its next yield; false once it has ended.
      /// </summary>
      private static bool Resume(Coroutine coroutine)
      {
         if (!coroutine.Routine.MoveNext())
         {
            coroutine.Done = true;

            return false;
         }

         var wait = coroutine.Routine.Current as WaitForSeconds;
         coroutine.ResumeTime = m_time + (wait != null ? wait.Seconds : 0f);

         return true;
      }
   }
}
