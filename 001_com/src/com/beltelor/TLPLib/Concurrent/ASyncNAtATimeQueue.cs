/*
 * Limits how many asynchronous tasks run at once. enqueue stores each parameter with the caller's
 * promise in a first-in, first-out queue, and runNext starts queued tasks while fewer than
 * maxTasks are running. Each task that finishes frees its slot, completes the caller's future and
 * calls runNext again.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>Runs at most N asynchronous tasks at a time; the rest wait in order.</summary>
  public sealed class ASyncNAtATimeQueue<Params, Return> {
    readonly Queue<Tpl<Params, Promise<Return>>> queue = new Queue<Tpl<Params, Promise<Return>>>();
    readonly uint maxTasks;
    readonly Act<Params, Promise<Return>> execute;
    /// <summary>
    /// Counts started tasks whose own promise has not completed yet; runNext only starts a task
    /// while this is below maxTasks.
    /// </summary>
    uint running;

    public ASyncNAtATimeQueue(uint maxTasks, Act<Params, Promise<Return>> execute) {
      this.maxTasks = maxTasks;
      this.execute = execute;
    }

    public Future<Return> enqueue(Params p) {
      var future = Future<Return>.async(out var promise);
      queue.Enqueue(F.t(p, promise));
      runNext();
      return future;
    }

    void runNext() {
      while (running < maxTasks && queue.Count > 0) {
        var (p, promise) = queue.Dequeue();
        running++;
        // Each task completes a promise of its own. Its callback frees the slot, passes the result
        // to the caller's promise and starts whatever waits next.
        var f = Future<Return>.async(out var taskPromise);
        f.onComplete(r => {
          running--;
          promise.complete(r);
          runNext();
        });
        execute(p, taskPromise);
      }
    }
  }

  public static class ASyncNAtATimeQueue {
    public static ASyncNAtATimeQueue<Params, Return> a<Params, Return>(
      Act<Params, Promise<Return>> execute, uint maxTasks = 1
    ) => new ASyncNAtATimeQueue<Params, Return>(maxTasks, execute);

    /// <summary>The task as a function giving a future.</summary>
    public static ASyncNAtATimeQueue<Params, Return> a<Params, Return>(
      Fn<Params, Future<Return>> execute, uint maxTasks = 1
    ) => a<Params, Return>((p, promise) => execute(p).onComplete(promise.complete), maxTasks);
  }
}
