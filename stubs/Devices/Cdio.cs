// Stand-in for CONTEC's API-DIO wrapper (CdioCs.Cdio). One board, DIO000: its output bits are wired
// back to its input bits, and its state is kept in the process across Init and Exit.
using System.Collections.Generic;

namespace CdioCs
{
    public class Cdio
    {
        private static readonly byte[] ports = new byte[8];
        private static readonly Dictionary<short, string> open = new Dictionary<short, string>();
        public static string DeviceName = "DIO000";

        public int Init(string DeviceName, out short Id)
        {
            Id = -1;
            // Only the name held in DeviceName opens here and any other name gives 10000, whereas
            // the real library opens whichever device is registered under the given name.
            if (DeviceName != Cdio.DeviceName) return 10000;
            Id = (short)(open.Count + 1);
            open[Id] = DeviceName;
            return 0;
        }
        public int Exit(short Id) { return open.Remove(Id) ? 0 : 10001; }
        public int OutByte(short Id, short PortNo, byte Data) { if (!Valid(Id, PortNo)) return 10002; ports[PortNo] = Data; return 0; }
        public int OutBit(short Id, short BitNo, byte Data)
        {
            if (!Valid(Id, (short)(BitNo / 8))) return 10002;
            int bit = 1 << (BitNo % 8);
            ports[BitNo / 8] = (byte)(Data != 0 ? ports[BitNo / 8] | bit : ports[BitNo / 8] & ~bit);
            return 0;
        }
        public int InpByte(short Id, short PortNo, out byte Data) { Data = 0; if (!Valid(Id, PortNo)) return 10002; Data = ports[PortNo]; return 0; }
        public int InpBit(short Id, short BitNo, out byte Data) { Data = 0; if (!Valid(Id, (short)(BitNo / 8))) return 10002; Data = (byte)((ports[BitNo / 8] >> (BitNo % 8)) & 1); return 0; }
        public int EchoBackByte(short Id, short PortNo, out byte Data) { return InpByte(Id, PortNo, out Data); }
        public int EchoBackBit(short Id, short BitNo, out byte Data) { return InpBit(Id, BitNo, out Data); }

        private static bool Valid(short id, short port) { return open.ContainsKey(id) && port >= 0 && port < ports.Length; }
    }
}
