using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Boots the game as a person does: the player program, its commands on standard input,
    // its own data folder.
    public sealed class PlayerRun
    {
        public readonly string dataPath = NewFolder();

        // The player program started (a test may start a copy with its own Resources).
        public string program = typeof(Player.Program).Assembly.Location;

        // A new empty folder under the temp folder.
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "knife-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public string Play(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + program + "\"") {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = dataPath
            };
            start.Environment["GAME_DATA_PATH"] = dataPath;
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "the player did not stop");
                Assert.Equal(0, process.ExitCode);
                return output + error.Result;
            }
        }

        // The screen printed after the last command.
        public static string LastScreen(string output)
        {
            var at = output.LastIndexOf("\n> ", StringComparison.Ordinal);
            return at < 0 ? output : output.Substring(at);
        }
    }
}
