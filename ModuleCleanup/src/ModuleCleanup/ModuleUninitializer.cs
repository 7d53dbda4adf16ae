using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace ModuleCleanup
{
	/// <summary>
	/// Helps with cleanup when a module is unloaded.
	/// </summary>
	/// <remarks>
	/// This class is a singleton.  It provides an AddHandler function
	/// that lets individual NDP application callers schedule work items
	/// that get executed on this initializer's application domain getting
	/// unloaded or the process exiting.
	/// </remarks>
	internal class ModuleUninitializer : Stack
	{
		// singleton pattern - the static keeps a singleton instance
		internal static ModuleUninitializer _ModuleUninitializer;

		private static object @lock; // for mutual exclusion between threads when registering handlers

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool gotLock = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				// gotLock turns true only once the monitor is held, so the finally exits only a
				// lock that was taken.
				Monitor.Enter(@lock, ref gotLock);
				// Prepares the handler now so it is ready before it has to run during unload.
				RuntimeHelpers.PrepareDelegate(handler);
				this.Push(handler);
			}
			finally
			{
				if (gotLock == true)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool gotLock = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref gotLock);
				// Stack enumeration starts at the top, so handlers run in reverse registration
				// order.
				IEnumerator myEnum = this.GetEnumerator();
				try
				{
					while (myEnum.MoveNext())
					{
						EventHandler handler = (EventHandler)myEnum.Current;
						// If a handler throws, the rest are skipped, but the enumerator is still
						// disposed and the lock released.
						handler(source, arguments);
					}
				}
				finally
				{
					IDisposable disposable = myEnum as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (gotLock == true)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// Created before the singleton, so the lock exists before any AddHandler call.
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}
	}

	/// <summary>
	/// Our own managed exception to indicate a violation of our assumption
	/// that the second appdomain doesn't exist or at least doesn't try and do
	/// OpenMP parallel work after we unload this module.
	/// </summary>
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
