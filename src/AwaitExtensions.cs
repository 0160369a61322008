/*
 * Lets a Process be awaited for its exit code, and lets a Task run without being awaited by the
 * caller.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

public static class AwaitExtensions
{
	public static TaskAwaiter<int> GetAwaiter(this Process process)
	{
	  var tcs = new TaskCompletionSource<int>();
	  process.EnableRaisingEvents = true;
	  process.Exited += (s, e) => tcs.TrySetResult(process.ExitCode);
	  // This check comes after hooking Exited, so a process that has already exited still
	  // completes the task; TrySetResult ignores a second completion.
	  if (process.HasExited)
	  {
	    tcs.TrySetResult(process.ExitCode);
	  }
	  return tcs.Task.GetAwaiter();
	}

	public static async void WrapErrors(this Task task)
	{
		await task;
	}
}
