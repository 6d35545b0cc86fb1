/*
 * Starts the built game as its own process and checks it from outside. The first two lines on its
 * standard output must be the splash texture and the main menu, and an Escape key press sent to
 * its window must make it exit with code 0.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace TorqueCombat.Tests
{
    /// <summary>The program as a user starts it, in a window of the display the tests run on.</summary>
    public class ProgramTests
    {
        /// <summary>
        /// Reads all output before WaitForExit so that a full output pipe cannot block the child
        /// process.
        /// </summary>
        private static string Run(string file, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void StartsToTheMainMenuAndEscapeQuits()
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "TorqueCombat.dll");
            info.WorkingDirectory = AppContext.BaseDirectory;
            info.RedirectStandardOutput = true;
            // Tells OpenAL Soft to use its null driver, so the game can start without a sound
            // device.
            info.Environment["ALSOFT_DRIVERS"] = "null";
            using (Process game = Process.Start(info))
            {
                string splash = game.StandardOutput.ReadLine();
                string menu = game.StandardOutput.ReadLine();
                Assert.Equal("data\\textures\\GarageGames", splash);
                Assert.StartsWith("data\\textures\\StandInTitle | data\\textures\\singleplayer_h", menu);

                // xdotool waits for a window of the game's process and prints its window ids; the
                // first one is used.
                string window = Run("xdotool", "search --sync --pid " + game.Id).Split('\n')[0];
                // held as a person holds it: the game reads the keyboard once a frame
                Run("xdotool", "windowfocus --sync " + window + " keydown Escape sleep 0.2 keyup Escape");
                Assert.True(game.WaitForExit(10000));
                Assert.Equal(0, game.ExitCode);
            }
        }
    }
}
