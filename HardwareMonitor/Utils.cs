/*
 * Runs external programs through Process and either returns their captured standard output or only
 * starts them. The redirected paths read all output before WaitForExit. Every failure to start is
 * caught, logged to the console and turned into an empty string, so callers cannot tell a failed
 * start from a program that printed nothing.
 */
using System;
using System.Diagnostics;

namespace HardwareMonitor {
    public class Utils {
        /// <summary>
        /// Starts the program without the shell so its standard output can be redirected, then
        /// returns everything it wrote once it has exited.
        /// </summary>
        public string ExecuteProgram(string fileName, string arguments) {
            ProcessStartInfo    processStartInfo = new ProcessStartInfo();

            processStartInfo.FileName = fileName;
            processStartInfo.Arguments = arguments;
            processStartInfo.UseShellExecute = false;
            processStartInfo.RedirectStandardOutput = true;

            Console.WriteLine("Arguments = {0}", arguments);

            try {
                using (Process process = Process.Start(processStartInfo)) {
                    // ReadToEnd comes before WaitForExit because waiting first could block forever
                    // if the child fills the output pipe while nothing drains it.
                    string strResult = process.StandardOutput.ReadToEnd();

                    process.WaitForExit();

                    return strResult;
                }
            }
            catch {
                Console.WriteLine("ExecuteProgram fail");
            }

            return string.Empty;
        }
        /// <summary>
        /// When createNoWindow is true, the program starts hidden through the shell, the method
        /// does not wait for it and returns an empty string. When it is false, the method behaves
        /// like the two-argument overload and returns the captured output.
        /// </summary>
        public string ExecuteProgram(string fileName, string arguments, bool createNoWindow) {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();

            Console.WriteLine("Arguments = {0}", arguments);
            if (createNoWindow) {
                processStartInfo.FileName = fileName;
                processStartInfo.Arguments = arguments;
                // Starting through the shell rules out redirection, so RedirectStandardOutput
                // stays false.
                processStartInfo.UseShellExecute = true;
                processStartInfo.CreateNoWindow = createNoWindow;
                processStartInfo.RedirectStandardOutput = false;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                try {
                    // The Process object is disposed at once while the child keeps running; the
                    // null-conditional covers a Start call that returns no process object.
                    Process.Start(processStartInfo)?.Dispose();
                }
                catch {
                    Console.WriteLine("ExecuteProgram fail");
                }
            }
            else {
                processStartInfo.FileName = fileName;
                processStartInfo.Arguments = arguments;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = createNoWindow;
                processStartInfo.RedirectStandardOutput = true;

                try {
                    using (Process process = Process.Start(processStartInfo)) {
                        string strResult = process.StandardOutput.ReadToEnd();

                        process.WaitForExit();

                        return strResult;
                    }
                }
                catch {
                    Console.WriteLine("ExecuteProgram fail");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts the program hidden through the shell and blocks until it exits. Nothing is
        /// captured, so the result is always an empty string.
        /// </summary>
        public string ExecuteProgramWithoutRedirect(string fileName, string arguments) {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();

            processStartInfo.FileName = fileName;
            processStartInfo.Arguments = arguments;
            processStartInfo.UseShellExecute = true;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Console.WriteLine(fileName);
            try {
                using (Process process = Process.Start(processStartInfo)) {
                    process.WaitForExit();
                }
            }
            catch {
                Console.WriteLine("ExecuteProgram fail");
            }
            return string.Empty;
        }
    }
}
