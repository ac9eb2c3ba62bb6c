/*
 * Tests the process runners of Utils and the output dispatch of Alert by watching console output
 * and a marker file. SlowTouch makes /bin/sh sleep half a second and then create ran.txt. Whether
 * the marker exists right after a call therefore shows whether that call waited for the program to
 * end.
 */
using System;
using System.IO;
using System.Threading;
using HardwareMonitor;
using Xunit;

namespace HardwareMonitor.Tests
{
    public class UtilsTests
    {
        static readonly string Marker = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ran.txt");
        static readonly string SlowTouch = "-c \"sleep 0.5; touch '" + Marker + "'\"";

        /// <summary>
        /// Swaps Console.Out for a StringWriter while the action runs and restores it in finally,
        /// so an action that throws does not leave the console redirected.
        /// </summary>
        static string ConsoleOutputOf(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return writer.ToString();
        }

        [Fact]
        public void PerformAlertOutputDoesNothingWithoutAnOutput()
        {
            // With no alertOutput assigned, PerformAlertOutput must neither print anything nor
            // throw.
            Assert.Equal("", ConsoleOutputOf(() => new Alert().PerformAlertOutput(0)));
        }

        [Fact]
        public void ExecuteProgramReturnsWhatTheProgramPrintsAndEmptyWhenItCannotStart()
        {
            Utils utils = new Utils();
            string result = null;

            // The returned text keeps the trailing newline that echo prints.
            Assert.Equal("hello there\n", utils.ExecuteProgram("echo", "hello there"));
            Assert.Contains("ExecuteProgram fail", ConsoleOutputOf(() => result = utils.ExecuteProgram("/no/such/program", "")));
            Assert.Equal("", result);
        }

        [Fact]
        public void ExecuteProgramWithoutWindowStartsTheProgramAndReturnsEmpty()
        {
            File.Delete(Marker);

            // With the flag set to true the call returns an empty string at once, and the loop
            // then polls for up to five seconds for the marker.
            Assert.Equal("", new Utils().ExecuteProgram("/bin/sh", SlowTouch, true));
            for (int i = 0; i < 50 && !File.Exists(Marker); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(Marker));
        }

        [Fact]
        public void ExecuteProgramWithoutRedirectWaitsForTheProgramToEnd()
        {
            File.Delete(Marker);

            new Utils().ExecuteProgramWithoutRedirect("/bin/sh", SlowTouch);

            // There is no polling here, so the marker exists only if the call waited through the
            // half-second sleep.
            Assert.True(File.Exists(Marker));
        }
    }
}
