/*
 * Runs another program to completion, capturing its standard output and exit code, and can kill it
 * or check beforehand whether a name resolves to a file. One Process object is created per
 * instance and reused by every Exec call, so StandardOutputString and ExitCode describe the latest
 * run. ExecAsync only moves Exec onto a thread-pool thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SequenceMaker
{
    // 外部プログラム実行クラス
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

        public ExternalProgram(string pathname, string argument) : this()
        {
            Pathname = pathname;
            Argument = argument;
        }

        public async Task<bool> ExecAsync()
        {
            return await Task.Run(() =>
            {
                return Exec();
            });
        }

        // 外部プログラムの実行
        public bool Exec()
        {
            // Stays false unless the program started and its exit code was read, so a missing
            // program and a thrown error both give false.
            bool ret = false;

            // 標準出力文字列
            StandardOutputString = "";

            ExternalProcess.StartInfo.FileName = Pathname;
            ExternalProcess.StartInfo.Arguments = Argument;
            ExternalProcess.StartInfo.CreateNoWindow = true;
            // Output redirection requires UseShellExecute to be false, which also means Pathname
            // is started as an executable rather than opened by file association.
            ExternalProcess.StartInfo.UseShellExecute = false;
            ExternalProcess.StartInfo.RedirectStandardOutput = true;

            // A Win32Exception, such as for a program that cannot be found, is swallowed and only
            // yields false; any other exception is shown in a message box.
            try {
                ExternalProcess.Start();

                // 標準出力文字列
                StandardOutputString = ExternalProcess.StandardOutput.ReadToEnd();

                // The output was already read to its end, which normally happens only once the
                // program exits, so this wait usually ends quickly; it polls every 10 ms while
                // pumping window messages.
                while (true) {
                    Application.DoEvents();

                    if (ExternalProcess.HasExited == true) {
                        break;
                    }

                    System.Threading.Thread.Sleep(10);
                }

                ExitCode = ExternalProcess.ExitCode;
                ExternalProcess.Close();
                ret = true;
            }
            catch (System.ComponentModel.Win32Exception) {
            }
            catch (System.Exception ex) {
                MessageBox.Show(ex.Message, Properties.Resources.AppName);
            }

            return ret;
        }

        // 外部プログラムのキル
        public bool Kill()
        {
            // Any failure, including having no running process to kill, is shown to the user and
            // returns false.
            bool ret = false;

            try {
                ExternalProcess.Kill();
                ret = true;
            }
            catch (System.Exception ex) {
                MessageBox.Show(ex.Message, Properties.Resources.AppName);
            }

            return ret;
        }

        // 外部プログラムの存在確認
        public static bool Exist(string pathname)
        {
            // A rooted path is checked as given. A bare name is tried in each Path directory in
            // order and then in the current directory, with no extension added, so "tool" does not
            // match "tool.exe".
            bool ret = false;

            if (System.IO.Path.IsPathRooted(pathname) == true) {
                // 絶対パスの場合
                if (System.IO.File.Exists(pathname) == true) {
                    ret = true;
                }
            }
            else {
                // パス環境変数
                string[] pathArray = Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Process).Split(';');
                foreach (string path in pathArray) {
                    if (System.IO.File.Exists(System.IO.Path.Combine(path, pathname)) == true) {
                        ret = true;
                        break;
                    }
                }

                // カレント
                if (ret == false) {
                    if (System.IO.File.Exists(System.IO.Path.Combine(Environment.CurrentDirectory, pathname)) == true) {
                        ret = true;
                    }
                }
            }

            return ret;
        }
    }
}
