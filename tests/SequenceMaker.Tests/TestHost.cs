using System;
using System.IO;
using ExcelHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SequenceMaker.Tests
{
    /// <summary>
    /// Starts the add-in in the Excel stand-in as the host program does, on a new book in a fresh
    /// folder with fresh settings.
    /// </summary>
    static class TestHost
    {
        public static Host Start(string folder = null)
        {
            folder = folder ?? NewFolder();
            Environment.SetEnvironmentVariable("SEQUENCEMAKER_SETTINGS", Path.Combine(folder, "user.xml"));
            return new Host(folder);
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Slot 1 as a virtual interface answering from the given command/response pairs, with
        /// the end message and the overwrite question answered by the options.
        /// </summary>
        public static Host StartVirtual(bool scpi, params string[] table)
        {
            Host host = Start();
            host.Do("pick dropDownInterface1 Virtual");
            Properties.Settings.Default.InterfaceVirtualScpi[0] = scpi.ToString();
            Properties.Settings.Default.OptionNotEndMsg = true;
            Properties.Settings.Default.OptionNotOverWriteMsg = true;
            for (int i = 0; i < table.Length / 2; i++)
            {
                VirtualCommand command = Ribbon.virtualInterfaceConfig.GetVirtualCommands(1)[i];
                command.Command = table[2 * i];
                command.Response = table[2 * i + 1];
            }
            return host;
        }

        /// <summary>
        /// Puts "A1=text" pairs into Sheet1.
        /// </summary>
        public static void Put(Host host, params string[] cells)
        {
            foreach (string cell in cells)
            {
                int eq = cell.IndexOf('=');
                host.Do("put Sheet1!" + cell.Substring(0, eq) + " " + cell.Substring(eq + 1));
            }
        }

        /// <summary>Pumps messages until done says so or the time is up.</summary>
        public static void Pump(Func<bool> done, int milliseconds)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static string Cell(Host host, string address)
        {
            return host.Show("Sheet1!" + address).TrimEnd('\r', '\n');
        }
    }
}
