using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SequenceMaker.Tests
{
    /// <summary>
    /// One simulated instrument for the whole run: TCP on 127.0.0.1 and, once asked for, a serial
    /// line whose near end is the link COM3 in a folder of its own.
    /// </summary>
    static class TestInstrument
    {
        private static readonly Instrument.Instrument instrument = new Instrument.Instrument();
        private static int port;
        private static string serialFolder;

        public static int Port
        {
            get
            {
                if (port == 0) port = instrument.Listen(0);
                return port;
            }
        }

        /// <summary>The folder holding COM3; the add-in opens "COM3" relative to the current folder.</summary>
        public static string SerialFolder
        {
            get
            {
                if (serialFolder != null) return serialFolder;
                string folder = TestHost.NewFolder();
                Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + folder + "/COM3 pty,raw,echo=0,link=" + folder + "/INSTR") { UseShellExecute = false });
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!socat.HasExited) socat.Kill(); };
                for (int i = 0; i < 50 && !File.Exists(Path.Combine(folder, "INSTR")); i++) Thread.Sleep(100);
                instrument.Attach(Path.Combine(folder, "INSTR"));
                serialFolder = folder;
                return folder;
            }
        }

        /// <summary>A port nothing listens on.</summary>
        public static int ClosedPort
        {
            get
            {
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                int closed = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return closed;
            }
        }
    }
}
