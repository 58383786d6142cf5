/*
 * Checks the dashboard through its generated commands and the text they append to Output, reading
 * back only the newest log line. xUnit builds a fresh view model for each test, so logs do not
 * carry over between tests.
 */
using Endpoint_Support_Tool.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Endpoint_Support_Tool.Tests
{
	public class DashboardViewModelTests
	{
		private readonly DashboardViewModel _viewModel = new DashboardViewModel();

		private string LastLine()
		{
			// TrimEnd drops the final newline, so the last piece of the split is the newest entry
			// and not an empty string.
			return _viewModel.Output.TrimEnd().Split(Environment.NewLine).Last();
		}

		private string RunHere(string script)
		{
			_viewModel.Script = script;
			_viewModel.RunHereCommand.Execute(null);
			return LastLine();
		}

		[Fact]
		public void ListsTheDummyComputers()
		{
			Assert.Equal(Enumerable.Range(100, 400).Select(number => "DummyDesktop-" + number), _viewModel.Computers);
		}

		[Fact]
		public void RunHereAddsATimedLineWithTheResult()
		{
			string line = RunHere("1+1");

			// SelectedComputer is null here, so the computer part is empty and the line ends with
			// a space, a colon, a space and the result.
			Assert.Matches(@"^\d\d\D\d\d\D\d{4} \d\d:\d\d:\d\d\.\d{3} : 2$", line);
		}

		[Fact]
		public void ScriptErrorsComeBackAsTextAndTheNextScriptRuns()
		{
			string line = RunHere("Write-Output ok; Write-Error bad");
			Assert.EndsWith(": bad", line);
			Assert.DoesNotContain("ok", line);

			// After a parse error or a thrown exception, later scripts still run and report their
			// own results.
			Assert.Contains("'+'", RunHere("1 +"));
			Assert.EndsWith(": boom", RunHere("throw 'boom'"));
			Assert.EndsWith(": again", RunHere("Write-Output again"));
		}

		[Fact]
		public void RunOnComputerWithNoComputerAddsPowerShellsError()
		{
			_viewModel.Script = "1+1";
			_viewModel.RunOnComputerCommand.Execute(null);

			Assert.Contains("Cannot validate argument on parameter 'ComputerName'", LastLine());
			Assert.EndsWith(": 2", RunHere("1+1"));
		}

		[Fact]
		public async Task FileServicesSaysWhetherPort445Answers()
		{
			_viewModel.SelectedComputer = "127.0.0.1";
			// While the listener holds loopback port 445, the check must report an answer; after
			// Stop it must not.
			var listener = new TcpListener(IPAddress.Loopback, 445);
			listener.Start();

			await _viewModel.FileServicesCommand.ExecuteAsync(null);
			Assert.EndsWith("127.0.0.1: File sharing answers", LastLine());

			listener.Stop();
			await _viewModel.FileServicesCommand.ExecuteAsync(null);
			Assert.EndsWith("127.0.0.1: File sharing does not answer", LastLine());
		}

		[Fact]
		public void RemoteShellStartsPowershellWithTheQuotedComputer()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			string argumentsFile = Path.Combine(folder, "arguments");
			string program = Path.Combine(folder, "Powershell.exe");
			// The fake program writes its arguments to a .part file and then renames it, so the
			// polling loop never reads a half-written file.
			File.WriteAllText(program, "#!/bin/sh\nprintf '%s\\n' \"$@\" > '" + argumentsFile + ".part' && mv '" + argumentsFile + ".part' '" + argumentsFile + "'\n");
			File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserExecute);
			string path = Environment.GetEnvironmentVariable("PATH");
			// Putting the folder first on PATH makes the launch find the fake program; the finally
			// block restores PATH for other tests.
			Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
			try
			{
				_viewModel.SelectedComputer = "O'Brien-PC";
				_viewModel.RemoteShellCommand.Execute(null);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}

			// Waits up to 100 tries of 100 ms each, ten seconds in all, for the started process to
			// write its file.
			for (int wait = 0; wait < 100 && !File.Exists(argumentsFile); wait++)
				Thread.Sleep(100);
			// The apostrophe is doubled inside single quotes, as PowerShell quoting requires.
			Assert.Equal(new[] { "-NoExit", "Enter-PSSession", "-ComputerName", "'O''Brien-PC'" }, File.ReadAllLines(argumentsFile));
		}
	}
}
