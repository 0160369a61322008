/*
 * Bridges Tasks and Unity coroutines. AsIEnumerator polls a task once per frame and rethrows its
 * failure, WaitForBackgroundThread moves an await continuation onto a thread-pool thread, and
 * WaitForUpdate resumes after one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

public class WaitForBackgroundThread
{
	public ConfiguredTaskAwaitable.ConfiguredTaskAwaiter GetAwaiter()
	{
		// ConfigureAwait(false) skips Unity's synchronization context, so code after the await
		// keeps running on the pool thread.
		return Task.Run(() => { }).ConfigureAwait(false).GetAwaiter();
	}
}

public class WaitForUpdate : CustomYieldInstruction
{
  public override bool keepWaiting
  {
    get { return false; }
  }
}

public static class TaskExtensions
{
  public static IEnumerator AsIEnumerator(this Task task)
  {
    while (!task.IsCompleted)
    {
      yield return null;
    }
    if (task.IsFaulted)
    {
      // Capture keeps the original stack trace when the AggregateException is rethrown inside the
      // coroutine.
      ExceptionDispatchInfo.Capture(task.Exception).Throw();
    }
  }

  public static IEnumerator<T> AsIEnumerator<T>(this Task<T> task)
  {
    while (!task.IsCompleted)
    {
      // default(T) is yielded on every pending frame, so only the final yielded item is the real
      // result.
      yield return default(T);
    }
    if (task.IsFaulted)
    {
      ExceptionDispatchInfo.Capture(task.Exception).Throw();
    }
    yield return task.Result;
  }
}
