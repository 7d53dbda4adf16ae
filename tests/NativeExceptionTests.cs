/*
 * Checks that a NativeException built from an exception_ptr keeps its own reference to the
 * exception. The exception survives destruction of the source and a full collection, and becomes
 * collectable only after Dispose.
 */
using System;
using System.Threading;
using dotnet_connector;
using std;
using Xunit;

public unsafe class NativeExceptionTests
{
	private static void Collect()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
		// The second pass reclaims objects whose finalizers ran during the first.
		GC.Collect();
	}

	[Fact]
	public void CopyKeepsTheExceptionAliveUntilDispose()
	{
		NativeException native = null;
		WeakReference watched = null;
		// Made on a thread that has ended before the collection, so no stack slot holds the exception.
		Thread maker = new Thread(() =>
		{
			Exception exception = new InvalidOperationException("native");
			watched = new WeakReference(exception);
			_Exception_ptr source = new _Exception_ptr();
			NativeInterop.CurrentExceptionPtr(&source, exception);
			native = new NativeException(&source);
			_Exception_ptr.op_Destruct(&source);
		});
		maker.Start();
		maker.Join();
		Collect();
		Assert.True(watched.IsAlive);
		native.Dispose();
		Collect();
		Assert.False(watched.IsAlive);
		// A second Dispose is part of the test and must not throw.
		native.Dispose();
	}
}
