// Stand-in for the VISA COM library (Ivi.Visa.Interop). The resource manager knows two resources,
// a TCPIP socket and a GPIB instrument; both reach the simulated instrument over TCP on 127.0.0.1.
using System;
using System.Linq;
using DeviceStubs;

namespace Ivi.Visa.Interop
{
    public enum AccessMode { NO_LOCK = 0, EXCLUSIVE_LOCK = 1, SHARED_LOCK = 2 }
    public enum RENControlConst { GPIB_REN_DEASSERT = 0, GPIB_REN_ASSERT = 1, GPIB_REN_DEASSERT_GTL = 2, GPIB_REN_ASSERT_ADDRESS = 3, GPIB_REN_ASSERT_LLO = 4, GPIB_REN_ASSERT_ADDRESS_LLO = 5, GPIB_REN_ADDRESS_GTL = 6, GPIB_REN_GTL = 6 }

    public interface IVisaSession
    {
        void Close();
        short HardwareInterfaceType { get; }
        int Timeout { get; set; }
    }
    public interface IMessage : IVisaSession
    {
        void Write(ref byte[] Buffer, int Count);
        byte[] Read(int Count);
        void Clear();
    }
    public interface IGpib : IMessage { void ControlREN(RENControlConst Mode); }
    public interface IUsb : IMessage { void ControlREN(RENControlConst Mode); }

    public class ResourceManager
    {
        /// <summary>The resources this VISA knows: a TCPIP socket and a GPIB instrument.</summary>
        public static string[] Resources
        {
            get { return new[] { "TCPIP0::127.0.0.1::" + InstrumentLink.Port + "::SOCKET", "GPIB0::5::INSTR" }; }
        }

        /// <summary>
        /// The expression is ignored here, so every known resource comes back, unlike VISA, which
        /// returns only resources matching the pattern.
        /// </summary>
        public string[] FindRsrc(string expr)
        {
            if (Resources.Length == 0) throw new System.Runtime.InteropServices.COMException("VI_ERROR_RSRC_NFOUND", unchecked((int)0xBFFF0011));
            return Resources;
        }

        /// <summary>
        /// Access mode, open timeout and option string are ignored in this stub; VISA applies them.
        /// </summary>
        public IVisaSession Open(string ResourceName, AccessMode mode, int openTimeout, string OptionString)
        {
            if (!Resources.Contains(ResourceName, StringComparer.OrdinalIgnoreCase)) throw new System.Runtime.InteropServices.COMException("VI_ERROR_RSRC_NFOUND", unchecked((int)0xBFFF0011));
            return new Session(ResourceName.StartsWith("GPIB", StringComparison.OrdinalIgnoreCase) ? (short)1 : (short)6);
        }
    }

    public class Session : IGpib, IUsb
    {
        private InstrumentLink link = new InstrumentLink("127.0.0.1", InstrumentLink.Port);
        public Session(short type) { HardwareInterfaceType = type; }
        public short HardwareInterfaceType { get; private set; }
        public int Timeout { get { return link.TimeoutMs; } set { link.TimeoutMs = value; } }
        public void Close() { link.Dispose(); }
        public void Write(ref byte[] Buffer, int Count) { link.Write(Buffer, Count); }
        public byte[] Read(int Count)
        {
            try { return link.Read(Count); }
            catch (TimeoutException) { throw new System.Runtime.InteropServices.COMException("VI_ERROR_TMO: Timeout expired before operation completed.", unchecked((int)0x80040015)); }
        }
        public void Clear() { link.Clear(); }
        /// <summary>
        /// This stub does nothing, whereas VISA drives the GPIB remote enable line as the mode
        /// asks.
        /// </summary>
        public void ControlREN(RENControlConst Mode) { }
    }

    public class FormattedIO488
    {
        public IMessage IO { get; set; }
        public string ReadString() { return System.Text.Encoding.ASCII.GetString(IO.Read(65536)); }
    }
}
