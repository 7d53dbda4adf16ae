// Stand-in for the native C++ runtime that the module calls on Windows: std::exception_ptr's
// assignment, destructor and deleting destructor, and std::current_exception. An exception_ptr's
// 8 bytes hold a GCHandle (as IntPtr) to the exception that it refers to; zero is the empty one.
using System;
using System.Runtime.InteropServices;
using std;

internal static class NativeInterop
{
	/// <summary>
	/// Makes the target refer to the source's exception through a handle of its own.
	/// </summary>
	public static unsafe void AssignExceptionPtr(_Exception_ptr* target, _Exception_ptr* source)
	{
		IntPtr held = *(IntPtr*)target;
		IntPtr from = *(IntPtr*)source;
		*(IntPtr*)target = from == IntPtr.Zero ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(GCHandle.FromIntPtr(from).Target));
		if (held != IntPtr.Zero)
			GCHandle.FromIntPtr(held).Free();
	}

	/// <summary>
	/// Frees the handle and leaves the exception_ptr empty.
	/// </summary>
	public static unsafe void DestroyExceptionPtr(_Exception_ptr* target)
	{
		IntPtr held = *(IntPtr*)target;
		*(IntPtr*)target = IntPtr.Zero;
		if (held != IntPtr.Zero)
			GCHandle.FromIntPtr(held).Free();
	}

	/// <summary>
	/// Makes the target refer to the exception, as std::current_exception() does in a native catch block.
	/// </summary>
	public static unsafe void CurrentExceptionPtr(_Exception_ptr* target, Exception exception)
	{
		DestroyExceptionPtr(target);
		*(IntPtr*)target = GCHandle.ToIntPtr(GCHandle.Alloc(exception));
	}

	/// <summary>
	/// Deleting destructor: destroys the exception_ptr and, when bit 1 of flags is set, frees its memory.
	/// </summary>
	public static unsafe void DeleteNativeExceptionPtr(_Exception_ptr* target, uint flags)
	{
		_Exception_ptr.op_Destruct(target);
		if ((flags & 1u) != 0)
			Marshal.FreeHGlobal((IntPtr)target);
	}
}
