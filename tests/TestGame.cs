using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs in a fresh load of the game, as a new process of the host would start it.
public static class TestGame
{
	class FreshContext : AssemblyLoadContext
	{
		public FreshContext() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name == "Game" || name.Name == "Host" || name.Name == "Tests" ? LoadFromAssemblyPath(path) : null;
		}
	}

	static object InFreshContext(string typeName, string method, object target, object[] args)
	{
		var context = new FreshContext();
		try
		{
			var type = context.LoadFromAssemblyPath(typeof(TestGame).Assembly.Location).GetType(typeName);
			return type.GetMethod(method).Invoke(target == null ? null : Activator.CreateInstance(type), args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			return null;
		}
		finally
		{
			context.Unload();
		}
	}

	// Called first in a test: runs the test itself in a fresh load and returns true, or returns
	// false when it already runs in one.
	public static bool Isolate(object test, [CallerMemberName] string name = null)
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(TestGame).Assembly) != AssemblyLoadContext.Default)
			return false;
		var console = Console.Out;
		try
		{
			InFreshContext(test.GetType().FullName, name, test, null);
		}
		finally
		{
			Console.SetOut(console);
		}
		return true;
	}

	// What the game logs from here to the end of the test.
	public static StringWriter CaptureLog()
	{
		var log = new StringWriter();
		Console.SetOut(log);
		return log;
	}

	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// A server folder whose remote configuration names the reward video's SDK key (any value).
	public static string AdServer()
	{
		string dir = NewFolder();
		File.WriteAllText(Path.Combine(dir, "appparams.json"), "{\"ad_applovin_id\": \"test\"}");
		return dir;
	}

	public static GameHost Start(string dataDir = null, string serverDir = null)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? NewFolder());
		Environment.SetEnvironmentVariable("GAME_SERVER_DIR", serverDir);
		var host = new GameHost();
		host.Start();
		return host;
	}

	// A later start of the game on the same folders, in a process of its own.
	public static string Restart(string dataDir, string serverDir, params string[] lines)
	{
		return (string)InFreshContext(typeof(TestGame).FullName, nameof(StartAndRun), null, new object[] { dataDir, serverDir, lines });
	}

	public static string StartAndRun(string dataDir, string serverDir, string[] lines)
	{
		return Start(dataDir, serverDir).Run(lines);
	}

	// Runs the commands one a line and returns what they printed.
	public static string Run(this GameHost host, params string[] lines)
	{
		var output = new System.Text.StringBuilder();
		foreach (var line in lines)
			output.Append(host.Run(line));
		return output.ToString();
	}
}
