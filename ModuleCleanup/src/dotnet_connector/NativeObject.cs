using System;
using System.Runtime.InteropServices;
using std;

namespace dotnet_connector
{
	/// <summary>
	/// Managed/Unmanaged/Unsafe object representing native object or types on unknown memory space.
	/// This object can represent &amp; and * object based on usage.
	/// </summary>
	public partial class NativeObject : IDisposable
	{
		private unsafe void* m_ptr;
		private sbyte m_state;

		/// <summary>
		/// Bit flags combined in m_state; each accessor below tests its own bits.
		/// </summary>
		private const sbyte c_delete_on_dispose = 1;
		private const sbyte c_const = 2;
		private const sbyte c_volatile = 4;
		private const sbyte c_managed = 8;

		/// <summary>
		/// Wraps the pointer with its qualifiers; delete-on-dispose stays Claim's to set.
		/// </summary>
		public unsafe NativeObject(void* ptr, bool isConst, bool isVolatile, bool isManaged)
		{
			m_ptr = ptr;
			if (isConst)
				m_state |= c_const;
			if (isVolatile)
				m_state |= c_volatile;
			if (isManaged)
				m_state |= c_managed;
		}

		/// <summary>
		/// Plain access requires that neither the const nor the volatile flag is set.
		/// </summary>
		public unsafe void* Pointer
		{
			get
			{
				if ((m_state & c_const) != 0)
					throw new AccessViolationException("const violation");
				if ((m_state & c_volatile) != 0)
					throw new AccessViolationException("volatile violation");

				return m_ptr;
			}
		}

		/// <summary>
		/// Reading through a const view is allowed; only the volatile flag blocks it.
		/// </summary>
		public unsafe void* ConstPointer
		{
			get
			{
				if ((m_state & c_volatile) != 0)
					throw new AccessViolationException("volatile violation");

				return m_ptr;
			}
		}

		/// <summary>
		/// Only the const flag blocks this one.
		/// </summary>
		public unsafe void* VolatilePointer
		{
			get
			{
				if ((m_state & c_const) != 0)
					throw new AccessViolationException("const violation");

				return m_ptr;
			}
		}

		/// <summary>
		/// Never checks flags, so it returns the pointer in any state.
		/// </summary>
		public unsafe void* CVPointer
		{
			get
			{
				return m_ptr;
			}
		}

		public bool Const
		{
			get
			{
				return (m_state & c_const) != 0;
			}
		}

		public bool Volatile
		{
			get
			{
				return (m_state & c_volatile) != 0;
			}
		}

		public bool DeleteOnDispose
		{
			get
			{
				return (m_state & c_delete_on_dispose) != 0;
			}
		}

		public bool IsManaged
		{
			get
			{
				return (m_state & c_managed) != 0;
			}
		}

		/// <summary>
		/// Clears every flag, including delete-on-dispose, along with the pointer.
		/// </summary>
		public unsafe void Disconnect()
		{
			m_ptr = null;
			m_state = 0;
		}

		/// <summary>
		/// Allow destructor to delete unmanaged object.
		/// </summary>
		public void Claim()
		{
			lock (this)
			{
			}
			m_state |= c_delete_on_dispose;
		}

		/// <summary>
		/// Release unmanaged object.
		/// </summary>
		public void Release()
		{
			// Clears only the delete-on-dispose bit; the const, volatile and managed bits stay.
			m_state &= ~c_delete_on_dispose;
		}

		/// <summary>
		/// Frees claimed, unmanaged memory, then disconnects.
		/// </summary>
		private unsafe void DestroyNative()
		{
			if (DeleteOnDispose && !IsManaged)
				Marshal.FreeHGlobal((IntPtr)m_ptr);
			Disconnect();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				DestroyNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Managed exception type using std::exception_ptr under the hood.
	/// </summary>
	public class NativeException : Exception, IDisposable
	{
		private unsafe _Exception_ptr* m_exception;

		/// <summary>
		/// Keeps a copy of its own, as new std::exception_ptr(*exception) does in native code.
		/// </summary>
		internal unsafe NativeException(_Exception_ptr* exception)
		{
			m_exception = (_Exception_ptr*)Marshal.AllocHGlobal(sizeof(_Exception_ptr));
			*m_exception = new _Exception_ptr();
			_Exception_ptr.op_Assign(m_exception, exception);
		}

		private unsafe void ReleaseException()
		{
			if (m_exception != null)
			{
				NativeInterop.DeleteNativeExceptionPtr(m_exception, 1u);
				m_exception = null;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ReleaseException();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
