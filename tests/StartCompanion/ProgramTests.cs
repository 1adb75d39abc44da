using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Tests.StartCompanion
{
	public class ProgramTests
	{
		private static readonly Assembly Program = Assembly.Load("StartCompanion");
		private static readonly Lazy<List<string>> FirstStart = new Lazy<List<string>>(StartOnEmptyCard);

		/// <summary>
		/// Starts the program in this process with the card folder pointed at an empty folder; this
		/// process then holds the program's mutex for the rest of the run.
		/// </summary>
		private static List<string> StartOnEmptyCard()
		{
			TestRegistry.Use();
			string card = Path.Combine(Path.GetTempPath(), "card-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(card);
			Registry.LocalMachine.CreateSubKey(@"System\StorageManager\Profiles\SDMemory").SetValue("Folder", card);
			MethodInfo main = Program.GetType("StartCompanion.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			return Ui.ClosingMessageBoxes(() => main.Invoke(null, new object[] { new string[0] }));
		}

		[Fact]
		public void AStartWithoutProductKeyStopsThere()
		{
			List<string> messages = FirstStart.Value;

			string message = Assert.Single(messages);
			Assert.StartsWith("Der Produktschlüssel konnte nicht gefunden werden", message);
			Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\ElneRel\GeckoCE"));
		}

		[Fact]
		public void ASecondStartReturnsAtOnce()
		{
			Assert.NotEmpty(FirstStart.Value);

			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Program.Location + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			using (Process second = Process.Start(start))
			{
				// A message box would keep the second start open.
				bool exited = second.WaitForExit(30000);
				if (!exited)
					second.Kill();
				Assert.True(exited);
				Assert.Equal(0, second.ExitCode);
				Assert.Equal("", second.StandardOutput.ReadToEnd() + second.StandardError.ReadToEnd());
			}
		}
	}
}
