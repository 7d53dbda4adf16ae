/*
 * Wraps an unmanaged ANSI string in a const NativeObject and shows the flags at work. The const
 * view reads the text and the mutable Pointer view is refused. After Claim and Dispose the object
 * reports a null pointer and no const flag.
 */
using System;
using System.Runtime.InteropServices;
using dotnet_connector;
using odabagui;

internal static class Program
{
	private static unsafe void Main()
	{
		IntPtr text = Marshal.StringToHGlobalAnsi("native text");
		NativeObject native = new NativeObject((void*)text, true, false, false);
		Console.WriteLine("ConstPointer: " + Marshal.PtrToStringAnsi((IntPtr)native.ConstPointer));
		try
		{
			// The object is const, so this view throws AccessViolationException, which is caught
			// and printed here.
			Console.WriteLine((IntPtr)native.Pointer);
		}
		catch (AccessViolationException e)
		{
			Console.WriteLine("Pointer: " + e.Message);
		}
		native.Claim();
		native.Dispose();
		Console.WriteLine("Claimed and disposed: pointer " + (IntPtr)native.CVPointer + ", const " + native.Const);
		Console.WriteLine("DropTypes.DropMove = " + (int)DropTypes.DropMove);
	}
}
