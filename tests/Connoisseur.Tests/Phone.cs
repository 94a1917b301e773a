using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Connoisseur.Tests
{
    /// <summary>
    /// A phone of a test's own: the host in a child process with its own isolated storage, fed a
    /// script of commands. The storage stays between runs, as the phone's does between starts.
    /// </summary>
    internal sealed class Phone : IDisposable
    {
        private readonly string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "connoisseur-phone-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Isolated storage of the rule tests, which run the program's classes in this process.
        /// </summary>
        [ModuleInitializer]
        internal static void IsolateTestProcess()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "connoisseur-tests-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// False: an error line of the host fails the run.
        /// </summary>
        public bool AllowErrors { get; set; }

        /// <summary>
        /// Starts the app, runs the commands and returns what the host printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", "exec " + System.IO.Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["XDG_DATA_HOME"] = this.data;
            using (var host = Process.Start(start))
            {
                var error = host.StandardError.ReadToEndAsync();
                host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                if (host.ExitCode != 0 || error.Result.Length > 0 || (!this.AllowErrors && output.Contains("[error]")))
                    throw new Exception("The host failed: " + error.Result + output);
                return output;
            }
        }

        /// <summary>
        /// A file of the app's isolated storage, or null.
        /// </summary>
        public string File(string name)
        {
            string path = this.FilePath(name);
            return path == null ? null : System.IO.File.ReadAllText(path);
        }

        public string FilePath(string name)
        {
            if (!Directory.Exists(this.data))
                return null;
            return Directory.GetFiles(this.data, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => f.Replace('\\', '/').EndsWith("/AppFiles/" + name));
        }

        /// <summary>
        /// Writes a file into the app's storage (a first run makes the storage).
        /// </summary>
        public void Write(string name, string content)
        {
            if (!Directory.Exists(this.data))
                this.Run();
            string root = Directory.GetDirectories(this.data, "AppFiles", SearchOption.AllDirectories).Single();
            System.IO.File.WriteAllText(System.IO.Path.Combine(root, name), content);
        }

        /// <summary>
        /// The lines of the last screen that a transcript shows.
        /// </summary>
        public static string LastScreen(string output)
        {
            return output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
        }

        public void Dispose()
        {
            if (Directory.Exists(this.data))
                Directory.Delete(this.data, true);
        }
    }
}
