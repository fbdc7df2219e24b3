using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace VrisLightEdition.Tests
{
    // Starts stubs/web, the stand-in for weatherstack and api.mathjs.org, on the port of the tests' http_proxy.
    public class WebStandIn : IDisposable
    {
        /// <summary>
        /// The server starts when the fixture is created. Its port, 8199, must match the http_proxy
        /// set in run. The folder is found by going four levels up from the test output folder.
        /// </summary>
        Process server = Process.Start(new ProcessStartInfo("node", "server.js") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/web"), EnvironmentVariables = { ["PORT"] = "8199" } });

        public WebStandIn()
        {
            // Blocks until the server prints its first line, so no test sends a request earlier;
            // if node exits without printing, ReadLine returns null and this returns anyway.
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    /// <summary>
    /// xUnit creates one WebStandIn for all tests in this class and disposes it after the last one.
    /// </summary>
    public class ProgramTests : IClassFixture<WebStandIn>
    {
        // Runs `mono VrisLightEdition.exe` in its folder with the settings (NAME=value), types the lines and returns what it printed
        // by the time `until` is printed, after handing the running program to whileRunning.
        static string run(string typed, string until, Action<Process> whileRunning = null, params string[] settings)
        {
            var startInfo = new ProcessStartInfo("mono", "VrisLightEdition.exe") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            startInfo.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:8199";
            startInfo.EnvironmentVariables["BROWSER"] = "echo";
            foreach (var setting in settings)
            {
                // Splits at the first '=', so the value may contain more: "PATH=/tmp/x:/usr/bin"
                // sets PATH to "/tmp/x:/usr/bin". A setting with no '=' makes Substring(0, -1)
                // throw.
                var equals = setting.IndexOf('=');
                startInfo.EnvironmentVariables[setting.Substring(0, equals)] = setting.Substring(equals + 1);
            }
            var output = new StringBuilder();
            var printed = new ManualResetEventSlim();
            using (var program = Process.Start(startInfo))
            {
                // Runs on a thread-pool thread, so the lock keeps appends and the ToString check
                // from overlapping. A null Data marks the end of output, so a program that quits
                // early still releases the wait.
                program.OutputDataReceived += (sender, e) =>
                {
                    lock (output)
                    {
                        output.AppendLine(e.Data);
                        // The whole output is searched each time, so the marker is found even when
                        // it follows other text on its line.
                        if (e.Data == null || output.ToString().Contains(until))
                        {
                            printed.Set();
                        }
                    }
                };
                program.BeginOutputReadLine();
                // All typed lines are sent at once; the program reads them at its own pace.
                program.StandardInput.Write(typed);
                // Times out after 30 seconds without throwing, so a missing marker shows up only
                // as a failed assert later.
                printed.Wait(TimeSpan.FromSeconds(30));
                // Input is still open here, so the program keeps running while whileRunning acts
                // on it.
                whileRunning?.Invoke(program);
                program.StandardInput.Close();
                // Waiting without a timeout also waits for the asynchronous output handler to
                // finish, so the returned text is complete.
                program.WaitForExit();
                return output.ToString();
            }
        }

        [Fact]
        public void startPrintsTheBannerSpeaksAndAnswersAGreeting()
        {
            // an espeak-ng that writes down what it is given to speak
            var speaker = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The fake appends its standard input, then a newline, to espeak-ng.txt beside it, so
            // each Speak call becomes one line.
            File.WriteAllText(Path.Combine(speaker, "espeak-ng"), "#!/bin/sh\ncat >> \"$0.txt\"; echo >> \"$0.txt\"\n");
            Process.Start("chmod", "+x " + Path.Combine(speaker, "espeak-ng")).WaitForExit();
            // Putting the folder first on PATH makes the fake be found before any real espeak-ng.
            var output = run("hi\n", "how can I help?", null, "PATH=" + speaker + ":" + Environment.GetEnvironmentVariable("PATH"));
            Assert.Contains(@"|_|  |_|\___|_|_|\___/", output);
            Assert.Contains("hello there, how can I help?", output);
            // Two Speak calls, in order: the greeting at start-up, then the answer to "hi".
            Assert.Equal("Hello there Max\nhello there, how can I help?\n", File.ReadAllText(Path.Combine(speaker, "espeak-ng.txt")));
        }

        [Fact]
        public void voiceAnswersOnlyThePhrasesOfTheGrammar()
        {
            var heard = Path.GetTempFileName();
            File.WriteAllLines(heard, new[] { "open the door", "stop music" });
            // Nothing is typed. Only the second heard line is a grammar phrase, so only it is
            // echoed after "You> " and answered.
            var output = run("", "stopping music", null, "SPEECH_INPUT=" + heard);
            Assert.Contains("You> stop music" + Environment.NewLine + "stopping music", output);
            Assert.DoesNotContain("door", output);
        }

        [Fact]
        public void weatherGivesCairosWeather()
        {
            var output = run("what is the weather like\n", "in cairo");
            Assert.Contains("tempreture is 24 and it feels like 25 while the wind speed is 13 kilometers per hour in cairo", output);
            // with no weather service to reach, it says so and goes on answering
            output = run("weather\nhi\n", "how can I help?", null, "http_proxy=http://127.0.0.1:9");
            // The "hello there" after the apology shows that the program kept reading lines after
            // the failed request.
            Assert.Contains("sorry, i could not get the weather" + Environment.NewLine + "hello there", output);
        }

        [Fact]
        public void goodMorningGivesTheTimeAndCairosWeather()
        {
            var output = run("gm\n", "kilometers per hour");
            // "d" is the current culture's short date pattern.
            Assert.Contains("Good morning sir,its " + DateTime.Now.ToString("d"), output);
            Assert.Contains("is24 and it feels like 25 while the wind speed is 13 kilometers per hour", output);
            output = run("gm\nhi\n", "how can I help?", null, "http_proxy=http://127.0.0.1:9");
            Assert.Contains("sorry, i could not get the weather" + Environment.NewLine + "hello there", output);
        }

        [Fact]
        public void calculateAnswersWithTheValue()
        {
            // 2+3*4 gives 14, and sqrt(16)/8 gives 4/8 = 0.5. "calculate 2+" has no value and gets
            // the apology, and the lines are answered in the order typed.
            var output = run("calculate 2+3*4\n4 sqrt(16)/8\ncalculate 2+\ncalculate\n", "here are the results i found");
            Assert.Contains(Environment.NewLine + "14" + Environment.NewLine + "0.5" + Environment.NewLine + "sorry, i could not calculate that", output);
            // with nothing to calculate, the line is searched for
            Assert.Contains("https://www.google.com/search?q=calculate", output);
        }

        [Fact]
        public void searchAndLinesNoRuleTakesOpenAGoogleSearchForTheWholeLine()
        {
            var output = run("search the news\npurple elephants\n\nhi\n", "how can I help?");
            Assert.Contains("https://www.google.com/search?q=search+the+news", output);
            Assert.Contains("https://www.google.com/search?q=purple+elephants", output);
            // The empty line gives an empty query, so the link ends right at the line break.
            Assert.Contains("https://www.google.com/search?q=" + Environment.NewLine, output);
            Assert.Contains("here are the results i found", output);
        }

        [Fact]
        public void googleSearchesForTheWordsAfterIt()
        {
            var output = run("google mono project\n2 cats\n", "opened google for you sir");
            Assert.Contains("https://www.google.com/search?q=mono+project", output);
            // The trailing newline checks that the query is exactly "cats", with the leading 2
            // dropped.
            Assert.Contains("https://www.google.com/search?q=cats" + Environment.NewLine, output);
        }

        [Fact]
        public void whoIsAndFiveSearchFacebook()
        {
            var output = run("who is ada lovelace\n5 x grace hopper\n5\n", "here are the results i found");
            // Only "who" is dropped from the line, so "is" stays in the query.
            Assert.Contains("https://www.facebook.com/search/top/?q=is+ada+lovelace", output);
            Assert.Contains("https://www.facebook.com/search/top/?q=grace+hopper", output);
            // "5" alone, like "6" to "9" alone, is searched for
            Assert.Contains("https://www.google.com/search?q=5", output);
        }

        [Fact]
        public void stopReachesThePlayingMusicAndTheme()
        {
            // Mono's SoundPlayer starts its loop on another thread and undoes a Stop that comes before it: each line comes a moment after the last, as a person says them
            var output = run("play music\n", "playing music", whileRunning: program =>
            {
                foreach (var line in new[] { "stop music\n", "play mission impossible\n", "stop mission impossible\n", "hi\n" })
                {
                    // Each line is sent 300 ms after the last.
                    Thread.Sleep(300);
                    program.StandardInput.Write(line);
                }
                Thread.Sleep(300);
                // user and system time of the running program, in clock ticks (a hundredth of a second)
                Func<long> cpuTicks = () => File.ReadAllText("/proc/" + program.Id + "/stat").Split(' ').Skip(13).Take(2).Sum(ticks => long.Parse(ticks));
                var before = cpuTicks();
                Thread.Sleep(1000);
                // Less than 30 ticks, or 0.3 s of processor time, in one second means no loop is
                // still playing.
                Assert.True(cpuTicks() - before < 30, "a player still plays");
            });
            // Replace turns each \n into the platform line ending that the program's output uses.
            Assert.Contains("playing music\nstopping music\nplaying mission impossible theme\nstopping mission impossible theme\nhello there".Replace("\n", Environment.NewLine), output);
        }
    }
}
