/*
 * Runs another program to completion, capturing its standard output and exit code, and can kill it
 * or check beforehand whether a name resolves to a file. One Process object is created per
 * instance and reused by every Exec call, so StandardOutputString and ExitCode describe the latest
 * run. ExecAsync only moves Exec onto a thread-pool thread.
 */
using SequenceMaker.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace SequenceMaker
{
    class ExternalProgram
    {
        public string Pathname { get; set; }
        public string Argument { get; set; }
        public Process ExternalProcess { get; set; }
        public int ExitCode { get; set; }
        public string StandardOutputString { get; set; }

        public ExternalProgram()
        {
            Pathname = "";
            Argument = "";
            ExternalProcess = new Process();
            ExitCode = 0;
            StandardOutputString = "";
        }

        public ExternalProgram(string pathname, string argument) :this() 
        {
            this.Pathname = pathname;
            this.Argument = argument;
        }

        public async System.Threading.Tasks.Task<bool> ExecAsync()
        {
            // Runs the blocking Exec on a pool thread so the caller can await it.
            return await System.Threading.Tasks.Task.Run(() =>
            {
                return Exec();
            }
            );
        }

        public bool Exec()
        {
            bool result = false;

            // Cleared first so a failed start leaves an empty string, not the previous run's
            // output.
            StandardOutputString = "";
            ExternalProcess.StartInfo.FileName = Pathname;
            ExternalProcess.StartInfo.Arguments = Argument;
            ExternalProcess.StartInfo.CreateNoWindow = true;
            // UseShellExecute must be false for RedirectStandardOutput to work.
            ExternalProcess.StartInfo.UseShellExecute = false;
            ExternalProcess.StartInfo.RedirectStandardOutput = true;

            try
            {
                ExternalProcess.Start();

                // Reading while waiting for the exit keeps the child from blocking on a full output
                // pipe. Read while the loop below pumps messages, so Stop can end a program that keeps
                // its output open.
                var output = ExternalProcess.StandardOutput.ReadToEndAsync();

                // Polls for the exit every 10 ms while pumping window messages.
                while (true)
                {
                    Application.DoEvents();
                    if (ExternalProcess.HasExited)
                    {
                        break;
                    }
                    Thread.Sleep(10);
                }

                StandardOutputString = output.Result;
                ExitCode = ExternalProcess.ExitCode;
                // Close releases the process handle, so ExitCode must be read before it.
                ExternalProcess.Close();

                result = true;
            }
            catch (Win32Exception)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.AppName);
            }

            return result;
        }

        public bool Kill()
        {
            bool result = false;

            try
            {
                // Fails, and shows a message, if the process was never started or has already been
                // closed.
                ExternalProcess.Kill();

                result = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.AppName);
            }

            return result;
        }

        public static bool Exist(string pathname)
        {
            bool result = false;

            // A rooted path is checked as given; a relative name is searched for in each PATH
            // entry and then in the current directory.
            if (Path.IsPathRooted(pathname))
            {
                if (File.Exists(pathname))
                {
                    result = true;
                }
            }
            else
            {
                // Reads the process-level PATH. Empty entries from a doubled ';' resolve relative
                // to the current directory.
                string[] paths = Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Process).Split(';');
                foreach (string path in paths)
                {
                    if (File.Exists(Path.Combine(path, pathname)))
                    {
                        result = true;
                        break;
                    }
                }

                if (!result)
                {
                    if (File.Exists(Path.Combine(Environment.CurrentDirectory, pathname)))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
