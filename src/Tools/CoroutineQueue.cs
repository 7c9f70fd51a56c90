/*
 * Runs queued coroutines strictly one at a time. Enqueue adds to this queue and starts Process on
 * the runner only when no Process is active for it. Process starts each dequeued coroutine and
 * waits for it to end before taking the next. The runner is made once, on first use, and every
 * queue shares it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.Tools
{
   /// <summary>
   /// Runs the enqueued coroutines one after another, each to its end, on a runner kept across
   /// scenes.
   /// </summary>
   public class CoroutineQueue
   {
      #region Fields

      private static CoroutineRunner m_runner;

      private readonly Queue<IEnumerator> m_coroutines = new Queue<IEnumerator>();
      private bool m_running;

      #endregion

      #region Properties

      private static CoroutineRunner Runner
      {
         get
         {
            if (m_runner == null)
            {
               var gameObject = new GameObject("CoroutineQueue");
               Object.DontDestroyOnLoad(gameObject);

               m_runner = gameObject.AddComponent<CoroutineRunner>();
            }

            return m_runner;
         }
      }

      #endregion

      #region Public

      public void Enqueue(IEnumerator coroutine)
      {
         m_coroutines.Enqueue(coroutine);

         // StartCoroutine runs Process to its first yield at once, so m_running is already true
         // for any later Enqueue.
         if (!m_running)
         {
            Runner.StartCoroutine(Process());
         }
      }

      #endregion

      #region Private

      private IEnumerator Process()
      {
         m_running = true;

         while (m_coroutines.Count > 0)
         {
            yield return Runner.StartCoroutine(m_coroutines.Dequeue());
         }

         m_running = false;
      }

      #endregion

      private class CoroutineRunner : MonoBehaviour
      {
      }
   }
}
