/*
 * Represents a native exception pointer as an opaque 8-byte struct and forwards its copy and
 * destroy operations to NativeInterop through raw pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct _Exception_ptr
	{ // wraps a stored exception_ptr object
		[SpecialName]
		public static unsafe void op_Assign(_Exception_ptr* target, _Exception_ptr* source)
		{
			// The target must already point at initialized storage; NativeException initializes it
			// before assigning.
			NativeInterop.AssignExceptionPtr(target, source);
		}

		[SpecialName]
		public static unsafe void op_Destruct(_Exception_ptr* target)
		{
			NativeInterop.DestroyExceptionPtr(target);
		}
	}
}
