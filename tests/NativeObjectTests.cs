/*
 * Checks which pointer views a NativeObject allows under its const and volatile flags. Also checks
 * how Claim, Release and Dispose change its ownership flags.
 */
using System;
using System.Runtime.InteropServices;
using dotnet_connector;
using Xunit;

public unsafe class NativeObjectTests
{
	/// <summary>
	/// Returns the address as text, or the AccessViolationException message when a view is refused,
	/// so allowed and refused reads compare in one array.
	/// </summary>
	private static string View(Func<IntPtr> view)
	{
		try
		{
			return view().ToString();
		}
		catch (AccessViolationException e)
		{
			return e.Message;
		}
	}

	[Fact]
	public void ViewsCheckConstAndVolatile()
	{
		NativeObject constant = new NativeObject((void*)42, true, false, false);
		// Const object: ConstPointer and CVPointer return 42, while Pointer and VolatilePointer
		// report "const violation".
		Assert.Equal(new[] { "const violation", "42", "const violation", "42" }, new[] { View(() => (IntPtr)constant.Pointer), View(() => (IntPtr)constant.ConstPointer), View(() => (IntPtr)constant.VolatilePointer), View(() => (IntPtr)constant.CVPointer) });
		NativeObject volatileObject = new NativeObject((void*)42, false, true, false);
		// Volatile object: VolatilePointer and CVPointer return 42, and the two non-volatile views
		// report "volatile violation".
		Assert.Equal(new[] { "volatile violation", "volatile violation", "42", "42" }, new[] { View(() => (IntPtr)volatileObject.Pointer), View(() => (IntPtr)volatileObject.ConstPointer), View(() => (IntPtr)volatileObject.VolatilePointer), View(() => (IntPtr)volatileObject.CVPointer) });
	}

	[Fact]
	public void ReleaseKeepsConstAndDisposeDisconnectsClaimedMemory()
	{
		NativeObject native = new NativeObject((void*)Marshal.AllocHGlobal(16), true, false, false);
		native.Claim();
		native.Release();
		// Release after Claim keeps the const flag and clears DeleteOnDispose.
		Assert.True(native.Const && !native.DeleteOnDispose);
		native.Claim();
		native.Dispose();
		// Disposing a claimed object nulls its pointer and clears both flags.
		Assert.True(native.CVPointer == null);
		Assert.False(native.Const || native.DeleteOnDispose);
	}
}
