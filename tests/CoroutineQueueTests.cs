/*
 * Checks that CoroutineQueue starts the second coroutine only after the first has ended.
 */
using System.Collections;
using System.Collections.Generic;
using Cyvatix.Tools;
using UnityEngine;
using Xunit;

namespace Tests
{
   public class CoroutineQueueTests
   {
      [Fact]
      public void EnqueuedCoroutinesRunInOrderEachToItsEnd()
      {
         var log = new List<string>();
         var queue = new CoroutineQueue();

         queue.Enqueue(WaitASecond(log, "first"));
         queue.Enqueue(WaitASecond(log, "second"));
         // Enqueue ran first up to its one-second wait at once, while second waits in the queue.
         Assert.Equal(new[] { "first started" }, log);

         EngineLoop.Step(0.5f);
         Assert.Equal(new[] { "first started" }, log);

         // The wait ends at one second; first finishes and, later in the same step, Process starts
         // second.
         EngineLoop.Step(0.5f);
         Assert.Equal(new[] { "first started", "first ended", "second started" }, log);
      }

      private static IEnumerator WaitASecond(List<string> log, string name)
      {
         log.Add(name + " started");

         yield return new WaitForSeconds(1f);

         log.Add(name + " ended");
      }
   }
}
