// Part of the device stand-ins: the TCP link by which the VISA and GPIB stand-ins reach the simulated
// instrument (stubs/Instrument) on 127.0.0.1. Its port is INSTRUMENT_PORT (default 5025).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace DeviceStubs
{
    public class InstrumentLink : IDisposable
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly List<byte> pending = new List<byte>();

        public static int Port
        {
            get { int p; return int.TryParse(Environment.GetEnvironmentVariable("INSTRUMENT_PORT"), out p) ? p : 5025; }
        }

        public InstrumentLink(string host, int port)
        {
            client = new TcpClient(host, port);
            stream = client.GetStream();
        }

        public int TimeoutMs { get; set; } = 2000;

        public void Write(byte[] data, int count) { stream.Write(data, 0, count); }

        /// <summary>Reads up to count bytes, ending at a line feed; throws TimeoutException when none come in time.</summary>
        public byte[] Read(int count)
        {
            var result = new List<byte>();
            DateTime end = DateTime.Now.AddMilliseconds(TimeoutMs);
            while (result.Count < count)
            {
                if (pending.Count == 0)
                {
                    if (!client.Client.Poll(Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds) * 1000, SelectMode.SelectRead))
                    {
                        if (result.Count > 0) break;
                        throw new TimeoutException("Timeout expired before operation completed.");
                    }
                    byte[] buf = new byte[65536];
                    int n = stream.Read(buf, 0, buf.Length);
                    if (n <= 0) throw new IOException("The instrument closed the connection.");
                    for (int i = 0; i < n; i++) pending.Add(buf[i]);
                }
                byte b = pending[0];
                pending.RemoveAt(0);
                result.Add(b);
                if (b == (byte)'\n') break;
            }
            return result.ToArray();
        }

        public void Clear() { pending.Clear(); while (client.Available > 0) stream.Read(new byte[client.Available], 0, client.Available); }

        public void Dispose() { client.Close(); }
    }
}
