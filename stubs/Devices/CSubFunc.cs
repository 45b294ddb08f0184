// Stand-in for CONTEC's GPIB 98PC helper class (GPIB98PC.CSubFuncCs.CSubFunc). Each device address on
// the bus reaches the simulated instrument over TCP; the board is the controller with address 0.
using System;
using System.Collections.Generic;
using System.IO;
using DeviceStubs;

namespace GPIB98PC.CSubFuncCs
{
    public class CSubFunc
    {
        private static readonly Dictionary<uint, InstrumentLink> links = new Dictionary<uint, InstrumentLink>();
        private static bool initialised;
        private static uint timeoutMs = 10000;
        private static uint lastTalker;
        private static uint delimiter;

        public string DriverNo { get; set; }

        public int GpibInit(out string RetStr, string DriverNo, uint Delim, uint Eoi)
        {
            this.DriverNo = DriverNo;
            initialised = true;
            delimiter = Delim;
            RetStr = "";
            return 0;
        }

        public uint GetBoardsts(uint Item, out uint Value) { Value = 0; return initialised ? 0u : 3u; }

        public void CheckRet(string FuncName, uint Ret, out string RetStr) { RetStr = FuncName + ": error " + Ret; }

        public void GpibExit()
        {
            foreach (InstrumentLink l in links.Values) l.Dispose();
            links.Clear();
            initialised = false;
        }

        private InstrumentLink Link(uint address)
        {
            InstrumentLink link;
            if (!links.TryGetValue(address, out link)) links[address] = link = new InstrumentLink("127.0.0.1", InstrumentLink.Port);
            link.TimeoutMs = (int)timeoutMs;
            return link;
        }

        /// <summary>Sends Data and the delimiter in force (1 LF, 2 CR, 3 CR LF).</summary>
        public uint GpibPrintBinary(uint Address, byte[] Data)
        {
            byte[] end = delimiter == 1 ? new byte[] { 10 } : delimiter == 2 ? new byte[] { 13 } : delimiter == 3 ? new byte[] { 13, 10 } : new byte[0];
            try { Link(Address).Write(Data, Data.Length); Link(Address).Write(end, end.Length); lastTalker = Address; return 0; }
            catch (Exception) { return 3; }
        }

        public uint Delim(uint Delim, uint Eoi)
        {
            if (!initialised) return 3;
            delimiter = Delim;
            return 0;
        }

        public uint Timeout(uint TimeoutMs) { timeoutMs = TimeoutMs; return 0; }

        /// <summary>Reads what the device sent into Buffer: 0 when a message ended, 2 while none has come yet, 1 on error.</summary>
        public int GpibInputBrilavel(uint Address, MemoryStream Buffer)
        {
            try
            {
                InstrumentLink link = Link(Address);
                link.TimeoutMs = 50;
                byte[] data = link.Read(65536);
                Buffer.Write(data, 0, data.Length);
                return data.Length > 0 && data[data.Length - 1] == '\n' ? 0 : 2;
            }
            catch (TimeoutException) { return 2; }
            catch (Exception) { return 1; }
        }

        /// <summary>Reads up to Length bytes from the talker named in Condition[1] (or the last one): 0xFE on timeout.</summary>
        public uint ListenBinary(uint[] Condition, ref uint Length, byte[] Buffer)
        {
            if (Condition[0] == 2) lastTalker = Condition[1];
            try
            {
                InstrumentLink link = Link(lastTalker);
                int got = 0;
                while (got < Length)
                {
                    byte[] data = link.Read((int)Length - got);
                    Array.Copy(data, 0, Buffer, got, data.Length);
                    got += data.Length;
                }
                Length = (uint)got;
                return 0;
            }
            catch (TimeoutException) { return 0xfe; }
            catch (Exception) { return 3; }
        }

        public void SetSdc(uint Address) { Link(Address).Clear(); }
        public void GoToLocal(uint Address) { }
    }
}
