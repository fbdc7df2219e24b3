using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace VrisLightEdition.Tests
{
    public class ProgramTests
    {
        // Runs `mono VrisLightEdition.exe` in its folder, types the lines and returns what it printed by the time `until` is printed.
        static string run(string typed, string until, string speechInput = null)
        {
            var startInfo = new ProcessStartInfo("mono", "VrisLightEdition.exe") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            if (speechInput != null)
            {
                startInfo.EnvironmentVariables["SPEECH_INPUT"] = speechInput;
            }
            var output = new StringBuilder();
            var printed = new ManualResetEventSlim();
            using (var program = Process.Start(startInfo))
            {
                program.OutputDataReceived += (sender, e) =>
                {
                    lock (output)
                    {
                        output.AppendLine(e.Data);
                        if (output.ToString().Contains(until))
                        {
                            printed.Set();
                        }
                    }
                };
                program.BeginOutputReadLine();
                program.StandardInput.Write(typed);
                printed.Wait(TimeSpan.FromSeconds(30));
                program.StandardInput.Close();
                program.WaitForExit();
                return output.ToString();
            }
        }

        [Fact]
        public void startPrintsTheBannerAndAnswersAGreeting()
        {
            var output = run("hi\n", "how can I help?");
            Assert.Contains(@"|_|  |_|\___|_|_|\___/", output);
            Assert.Contains("hello there, how can I help?", output);
        }

        [Fact]
        public void voiceAnswersOnlyThePhrasesOfTheGrammar()
        {
            var heard = Path.GetTempFileName();
            File.WriteAllLines(heard, new[] { "open the door", "stop music" });
            var output = run("", "stopping music", heard);
            Assert.Contains("You> stop music" + Environment.NewLine + "stopping music", output);
            Assert.DoesNotContain("door", output);
        }
    }
}
