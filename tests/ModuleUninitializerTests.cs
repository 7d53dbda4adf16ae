/*
 * Loads a second AppDomain in which handlers are added to ModuleUninitializer, then unloads it to
 * see which handlers ran. The handlers run newest first. A handler that throws keeps the older
 * ones from running, and its failure surfaces from AppDomain.Unload.
 */
using System;
using System.Collections.Generic;
using ModuleCleanup;
using Xunit;

public class ModuleUninitializerTests
{
	/// <summary>
	/// Lives in the test's domain; the handlers in the second domain write to it through a proxy.
	/// </summary>
	public class Log : MarshalByRefObject
	{
		public readonly List<string> Calls = new List<string>();

		public void Add(string name)
		{
			Calls.Add(name);
		}
	}

	private static AppDomain Register(Log log, CrossAppDomainDelegate register)
	{
		// The new domain shares the test's base directory so it can load the test assembly and run
		// the callbacks.
		AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
		AppDomain domain = AppDomain.CreateDomain("module", null, setup);
		// The log is stored before DoCallBack, because the handlers registered in the callback
		// look it up with GetData.
		domain.SetData("log", log);
		domain.DoCallBack(register);
		return domain;
	}

	private static void AddHandler(string name)
	{
		// Log derives from MarshalByRefObject, so this is a proxy, and each call made in the
		// second domain lands in the test's own list.
		Log log = (Log)AppDomain.CurrentDomain.GetData("log");
		ModuleUninitializer._ModuleUninitializer.AddHandler((source, arguments) => log.Add(name));
	}

	private static void RegisterThree()
	{
		AddHandler("first");
		AddHandler("second");
		AddHandler("third");
	}

	private static void RegisterThrowingLast()
	{
		AddHandler("older");
		ModuleUninitializer._ModuleUninitializer.AddHandler((source, arguments) => throw new InvalidOperationException("cleanup failed"));
	}

	[Fact]
	public void UnloadRunsHandlersNewestFirst()
	{
		Log log = new Log();
		AppDomain.Unload(Register(log, RegisterThree));
		Assert.Equal(new[] { "third", "second", "first" }, log.Calls);
	}

	[Fact]
	public void ThrowingHandlerStopsTheOlderOnes()
	{
		Log log = new Log();
		AppDomain domain = Register(log, RegisterThrowingLast);
		// "older" was registered before the throwing handler. It never runs, so the log stays
		// empty and the failure text is found in what Unload throws.
		Exception thrown = Record.Exception(() => AppDomain.Unload(domain));
		Assert.Empty(log.Calls);
		Assert.Contains("cleanup failed", thrown.ToString());
	}
}
