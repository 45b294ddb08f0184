// Stand-in for a measuring instrument, reached by every interface type: a TCP server on 127.0.0.1
// and, when given, the far end of a pty pair (socat) whose near end is a serial link like COM3.
// It answers "*IDN?" with its identity, keeps "HEADER value" settings and answers "HEADER?" with
// the kept value, and answers a binary query (DATA?, HCOPy:DATA? or HCOPy:SDUMp:DATA?) with an
// IEEE 488.2 definite-length block holding a small picture. A reply ends as the command ended
// (LF, or CR LF).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Instrument
{
    public class Instrument
    {
        public const string Identity = "SIMULATED,INSTRUMENT,0001,1.00";
        private readonly ConcurrentDictionary<string, string> settings = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private TcpListener listener;

        /// <summary>The answer to one command line, or null when the command has none.</summary>
        public byte[] Respond(string line, string terminator)
        {
            string command = line.Trim();
            if (command.Length == 0) return null;
            string header = command.Split(' ')[0].ToUpperInvariant();
            if (header == "*IDN?") return Encoding.ASCII.GetBytes(Identity + terminator);
            if (header == "DATA?" || header == "HCOP:DATA?" || header == "HCOPY:DATA?" || header == "HCOP:SDUM:DATA?" || header == "HCOPY:SDUMP:DATA?")
            {
                byte[] data = Picture();
                string length = data.Length.ToString();
                byte[] head = Encoding.ASCII.GetBytes("#" + length.Length + length);
                byte[] block = new byte[head.Length + data.Length + terminator.Length];
                head.CopyTo(block, 0);
                data.CopyTo(block, head.Length);
                Encoding.ASCII.GetBytes(terminator).CopyTo(block, head.Length + data.Length);
                return block;
            }
            if (header.EndsWith("?"))
            {
                string value;
                return settings.TryGetValue(header.TrimEnd('?'), out value) ? Encoding.ASCII.GetBytes(value + terminator) : Encoding.ASCII.GetBytes("0" + terminator);
            }
            if (command.Length > header.Length) settings[header] = command.Substring(header.Length).Trim();
            return null;
        }

        /// <summary>A 4 x 2 24-bit BMP: its bytes are what the binary query sends.</summary>
        public static byte[] Picture()
        {
            const int width = 4, height = 2, row = width * 3, size = 54 + row * height;
            var bmp = new byte[size];
            Encoding.ASCII.GetBytes("BM").CopyTo(bmp, 0);
            BitConverter.GetBytes(size).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            BitConverter.GetBytes(row * height).CopyTo(bmp, 34);
            for (int i = 54; i < size; i++) bmp[i] = (byte)(i % 2 == 0 ? 0xFF : 0x40);
            return bmp;
        }

        /// <summary>Answers one connection (or serial line) until it closes.</summary>
        public void Serve(Stream stream, Stream output = null)
        {
            output = output ?? stream;
            var line = new StringBuilder();
            var buffer = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        char ch = (char)buffer[i];
                        if (ch != '\n')
                        {
                            line.Append(ch);
                            continue;
                        }
                        string text = line.ToString();
                        line.Clear();
                        string terminator = text.EndsWith("\r") ? "\r\n" : "\n";
                        byte[] reply = Respond(text.TrimEnd('\r'), terminator);
                        if (reply != null)
                        {
                            output.Write(reply, 0, reply.Length);
                            output.Flush();
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Listens on 127.0.0.1:port; every connection is served on its own thread.</summary>
        public int Listen(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        client.NoDelay = true;
                        new Thread(() => { using (client) Serve(client.GetStream()); }) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop() { listener.Stop(); }

        /// <summary>Serves the far end of a serial line (a pty) on its own thread.</summary>
        public void Attach(string pty)
        {
            new Thread(() =>
            {
                while (true)
                {
                    // Separate streams: Mono's FileStream writes back what it read ahead when one
                    // stream both reads and writes a device.
                    using (var input = new FileStream(pty, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var output = new FileStream(pty, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) Serve(input, output);
                    Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Instrument [--port N] [--serial PTY]: serves until standard input closes.</summary>
        public static int Main(string[] args)
        {
            var instrument = new Instrument();
            int port = 5025;
            string serial = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--serial") serial = args[i + 1];
            }
            Console.WriteLine("instrument on 127.0.0.1:" + instrument.Listen(port));
            if (serial != null)
            {
                instrument.Attach(serial);
                Console.WriteLine("instrument on " + serial);
            }
            Console.In.ReadToEnd();
            return 0;
        }
    }
}
