/*
 * Keeps a process-wide stack of cleanup handlers and runs them when the application domain unloads
 * or the process exits. The static constructor builds the single instance, which subscribes to
 * both events. AddHandler pushes handlers, and the unload callback invokes them all under the same
 * lock.
 */
namespace ModuleSupport
{
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.ConstrainedExecution;
	using System.Security;
	using System.Threading;

	internal class ModuleUninitializer : System.Collections.Stack
	{
		[SecuritySafeCritical]
		internal void AddHandler(System.EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{ 
				// lockTaken records whether Enter succeeded, so finally releases the lock only
				// when it is held.
				Monitor.Enter(@lock, ref lockTaken);
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken) Monitor.Exit(@lock);
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			@lock = new Object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handlerDelegate = new EventHandler(SingletonDomainUnload);			
			AppDomain.CurrentDomain.DomainUnload += handlerDelegate;			
			AppDomain.CurrentDomain.ProcessExit += handlerDelegate;						
		}

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(object source, System.EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{ 
				Monitor.Enter(@lock, ref lockTaken);

				// Stack enumeration runs the most recently added handler first.
				foreach (EventHandler handler in this)
					handler(source, arguments);
			}
			finally
			{
				if (lockTaken) Monitor.Exit(@lock);
			}
		}

		internal static ModuleUninitializer _ModuleUninitializer;
		private static object @lock;

	}
}
