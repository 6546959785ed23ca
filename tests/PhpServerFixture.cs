// Starts the PHP server stand-in (stubs/PhpServer, built beside the tests) for one test class
// (IClassFixture<PhpServerFixture>) and stops it afterwards. While it runs, PHP_STANDIN_URL names its address; it is
// at the port the tests' STEAM_WEB_API_URL names (EngineTest.ServerPort), so it answers the Steam web API too.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace DriftTests
{
	public sealed class PhpServerFixture : IDisposable
	{
		const string ReadyLine = "PhpServer listening on ";

		readonly Process process;

		// The base address PHPBinding.ServerAddresses takes, "http://127.0.0.1:<port>/".
		public string Url { get; private set; }

		public PhpServerFixture()
		{
			string dll = Path.Combine(AppContext.BaseDirectory, "PhpServer.dll");
			if (!File.Exists(dll))
			{
				throw new FileNotFoundException("The PHP server stand-in was not built beside the tests", dll);
			}
			string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH");
			var start = new ProcessStartInfo(string.IsNullOrEmpty(dotnet) ? "dotnet" : dotnet)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			start.ArgumentList.Add(dll);
			start.ArgumentList.Add(EngineTest.ServerPort.ToString(System.Globalization.CultureInfo.InvariantCulture));
			var ready = new ManualResetEventSlim();
			process = new Process { StartInfo = start };
			// The server logs a line per request: keep reading so its output never blocks it.
			process.OutputDataReceived += (sender, e) =>
			{
				if (Url == null && e.Data != null && e.Data.StartsWith(ReadyLine, StringComparison.Ordinal))
				{
					Url = e.Data.Substring(ReadyLine.Length).Trim();
					ready.Set();
				}
			};
			process.ErrorDataReceived += (sender, e) => { };
			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			if (!ready.Wait(TimeSpan.FromSeconds(30)))
			{
				Dispose();
				throw new TimeoutException("The PHP server stand-in did not start");
			}
			Environment.SetEnvironmentVariable("PHP_STANDIN_URL", Url);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PHP_STANDIN_URL", null);
			try
			{
				if (!process.HasExited)
				{
					process.Kill();
					process.WaitForExit(5000);
				}
			}
			catch (InvalidOperationException)
			{
			}
			process.Dispose();
		}
	}
}
