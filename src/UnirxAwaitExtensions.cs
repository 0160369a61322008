/*
 * Lets an observable be awaited for its first value. The first OnNext or error completes the task
 * and ends the subscription.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UniRx;

public static class UnirxAwaitExtensions
{
	public static TaskAwaiter<T> GetAwaiter<T>(this IObservable<T> stream)
	{
	  var tcs = new TaskCompletionSource<T>();

	  IDisposable subscription = null;
	  subscription = stream.Subscribe(
		x => {					// OnNext
		  // subscription is still null if the stream emits during Subscribe, so disposal is
		  // skipped in that case.
		  if (subscription != null) subscription.Dispose();
		  tcs.TrySetResult(x);
		},
		ex => {					// OnException
		  if (subscription != null) subscription.Dispose();
		  tcs.TrySetException(ex);
		},
		() => {					// OnCompleted
		  // After a value has arrived this call does nothing, and a stream that completes empty
		  // faults the await.
		  tcs.TrySetException(new InvalidOperationException("Sequence contains no elements."));
		});

	  return tcs.Task.GetAwaiter();
	}
}
