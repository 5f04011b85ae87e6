using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Hop.Tests.Jobs
{
	// The job tests share the server stand-in's port, so they run one after another.
	[CollectionDefinition("Jobs", DisableParallelization = true)]
	public class JobsCollection
	{
	}

	// A built stand-in (server or player) run as a process: commands go to its stdin, stdout and stderr are read line by line.
	public sealed class HopProcess : IDisposable
	{
		/// <summary>
		/// The default server port. J13 starts its server on another one.
		/// </summary>
		public const int Port = 5055;

		private readonly Process _process;
		private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
		private readonly BlockingCollection<string> _stdout = new BlockingCollection<string>();
		private readonly StringBuilder _all = new StringBuilder();

		private HopProcess(string project, string arguments, string prefsFile)
		{
			string root = FindRoot();
			string configuration = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
			string dll = Path.Combine(root, "stubs", project, "bin", configuration, "net10.0", project + ".dll");

			var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = Path.GetTempPath()
			};
			if (prefsFile != null)
				info.Environment["HOP_PLAYERPREFS"] = prefsFile;

			_process = Process.Start(info);
			// The handlers are attached before reading begins, so the first lines are not lost.
			_process.OutputDataReceived += (sender, e) => OnLine(e.Data, true);
			_process.ErrorDataReceived += (sender, e) => OnLine(e.Data, false);
			_process.BeginOutputReadLine();
			_process.BeginErrorReadLine();
		}

		public static HopProcess Server(int port = Port)
		{
			var server = new HopProcess("HopServer", "--port " + port, null);
			// Players started after this return can connect straight away. Without "listening"
			// within 30 s this throws.
			server.WaitFor("listening", 30);
			return server;
		}

		// The player stand-in with a scene; a new PlayerPrefs file unless one is given (to start "again").
		public static HopProcess Player(string scene, string prefsFile = null)
		{
			// Path.GetTempFileName creates a new empty file, so nothing saved by an earlier player
			// carries over.
			return new HopProcess("UnityPlayer", scene, prefsFile ?? Path.GetTempFileName());
		}

		public static HopProcess LoggedIn(string user, string password)
		{
			var player = Player("Hop");
			player.Login(user, password);
			player.Send("until Welcome 30");
			return player;
		}

		public void Login(string user, string password)
		{
			Send("until LoginButton 30");
			Send("type LoginPanel/LoginInput " + user);
			Send("type LoginPanel/PasswordInput " + password);
			Send("click LoginPanel/LoginButton");
		}

		public void Send(string command)
		{
			_process.StandardInput.WriteLine(command);
			// Flushed so the command reaches the child now rather than sitting in the writer's
			// buffer.
			_process.StandardInput.Flush();
		}

		// Waits for the process to end by itself (after "quit"); true when it did.
		public bool WaitForExit(double seconds)
		{
			// For example, 15 s becomes 15000 ms.
			return _process.WaitForExit((int) (seconds * 1000));
		}

		// Everything printed so far, stdout and stderr together.
		public string output
		{
			// OnLine appends from the output and error event threads.
			get { lock (_all) return _all.ToString(); }
		}

		// What the player stand-in's "screen" (the active UI) or "world" command prints, up to its closing "--".
		public string Screen(string command = "screen")
		{
			string line;
			// Stale stdout lines are dropped first, so what follows belongs to this command. The
			// WaitFor queue is not touched.
			while (_stdout.TryTake(out line))
			{
			}
			Send(command);
			var screen = new StringBuilder();
			// The 30 s limit applies to each line, not to the whole screen.
			while (_stdout.TryTake(out line, 30000))
			{
				if (line == "--")
					return screen.ToString();
				screen.AppendLine(line);
			}
			throw new TimeoutException("no " + command + "; output:\n" + output);
		}

		// Reads lines until one contains the text; returns that line.
		public string WaitFor(string text, double seconds, bool throwOnTimeout = true)
		{
			// Lines read here are consumed, matching or not, so a later WaitFor never sees them.
			foreach (var line in Lines(seconds))
			{
				if (line.Contains(text))
					return line;
			}
			if (throwOnTimeout)
				throw new TimeoutException("waited for \"" + text + "\"; output:\n" + output);
			return null;
		}

		private System.Collections.Generic.IEnumerable<string> Lines(double seconds)
		{
			var deadline = DateTime.UtcNow.AddSeconds(seconds);
			string line;
			// Clamped at 0: once the deadline has passed, the take stops blocking. Without the
			// clamp, -1 would mean waiting forever.
			while (_lines.TryTake(out line, Math.Max(0, (int) (deadline - DateTime.UtcNow).TotalMilliseconds)))
				yield return line;
		}

		private void OnLine(string line, bool stdout)
		{
			// A null line marks the end of a stream.
			if (line == null)
				return;
			lock (_all)
				_all.AppendLine(line);
			// stderr lines go only to WaitFor and output, never to Screen.
			_lines.Add(line);
			if (stdout)
				_stdout.Add(line);
		}

		private static string FindRoot()
		{
			var dir = new DirectoryInfo(AppContext.BaseDirectory);
			// The repository root is the first ancestor folder holding Hop.sln.
			while (!File.Exists(Path.Combine(dir.FullName, "Hop.sln")))
				dir = dir.Parent;
			return dir.FullName;
		}

		public void Dispose()
		{
			try
			{
				if (!_process.HasExited)
				{
					// Kill(true) ends the whole tree started by dotnet.
					_process.Kill(true);
					_process.WaitForExit(5000);
				}
			}
			catch (InvalidOperationException)
			{
			}
			// InvalidOperationException covers a process that ends between the check and the kill.
			_process.Dispose();
		}
	}
}
