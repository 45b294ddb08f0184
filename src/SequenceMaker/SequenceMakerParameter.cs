/*
 * Holds the settings for each instrument connection and for the whole sequence as plain property
 * bags, marked serializable and exposed to COM through their interfaces only. InterfaceParameter
 * keeps one connection's serial, network, GPIB, VISA and simulated-device values. Its
 * range-checked setters silently drop out-of-range input, so a field keeps its earlier value.
 * SequenceMakerParameter owns a list of these plus the control, option and interval settings, and
 * builds or grows them to requested counts. Building or growing a connection's canned-reply list
 * always re-seeds its first entry, so that list needs at least one entry first.
 */
using System;
using System.Collections.Generic;

namespace SequenceMaker
{
    // インターフェイスパラメータのクラス
    [Serializable]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class InterfaceParameter : IInterfaceParameter
    {
        private int _InterfaceType;
        private int _Terminator;
        private int _Charset;

        private string _RsComPort;
        private int _RsSpeed;
        private int _RsData;
        private int _RsParity;
        private int _RsStopBits;
        private Boolean _RsFlowXon;
        private Boolean _RsFlowRts;
        private Boolean _RsFlowDsr;

        private string _LanIp;
        private int _LanPort;

        private int _GpibNiBoardId;
        private int _GpibNiAddress;
        private Boolean _GpibNiDcl;
        private Boolean _GpibNiEoi;

        private int _GpibContecBoardId;
        private int _GpibContecAddress;
        private Boolean _GpibContecDcl;
        private Boolean _GpibContecEoi;

        private string _VisaAddress;
        private Boolean _VisaDcl;
        private Boolean _VisaEom;

        private List<VirtualCommand> _VirtualCommand;
        private Boolean _VirtualScpi;

        /// <summary>
        /// Like the other int setters here, an out-of-range value is ignored rather than clamped or
        /// thrown, so setting 7 leaves the previous value in place.
        /// </summary>
        public int InterfaceType
        {
            set { if ((value >= 0) && (value <= (int)INTERFACE_TYPE.VIRTUAL)) _InterfaceType = value; }
            get { return _InterfaceType; }
        }

        public int Terminator
        {
            set { if ((value >= 0) && (value <= (int)Communication.Comm.TERM.LF)) _Terminator = value; }
            get { return _Terminator; }
        }

        public int Charset
        {
            set { if ((value >= 0) && (value <= (int)Communication.Comm.CHARSET.SJIS)) _Charset = value; }
            get { return _Charset; }
        }

        public string RsComPort
        {
            set { _RsComPort = value; }
            get { return _RsComPort; }
        }

        /// <summary>
        /// Only the seven listed rates are stored; any other value, such as 2400, is dropped and
        /// the earlier rate stays, which is 9600 right after construction.
        /// </summary>
        public int RsSpeed
        {
            set {
                switch (value) {
                case 4800:
                case 9600:
                case 14400:
                case 19200:
                case 38400:
                case 57600:
                case 115200:
                    _RsSpeed = value;
                    break;
                }
            }
            get { return _RsSpeed; }
        }

        public int RsData
        {
            set { if ((value >= 0) && (value <= 1)) _RsData = value; }
            get { return _RsData; }
        }

        public int RsParity
        {
            set { if ((value >= 0) && (value <= 2)) _RsParity = value; }
            get { return _RsParity; }
        }

        public int RsStopBits
        {
            set { if ((value >= 0) && (value <= 1)) _RsStopBits = value; }
            get { return _RsStopBits; }
        }

        public Boolean RsFlowXon
        {
            set { _RsFlowXon = value; }
            get { return _RsFlowXon; }
        }

        public Boolean RsFlowRts
        {
            set { _RsFlowRts = value; }
            get { return _RsFlowRts; }
        }

        public Boolean RsFlowDsr
        {
            set { _RsFlowDsr = value; }
            get { return _RsFlowDsr; }
        }

        public string LanIp
        {
            set { _LanIp = value; }
            get { return _LanIp; }
        }

        /// <summary>
        /// Accepts the full 16-bit port range; a negative value or one above 65535 is ignored.
        /// </summary>
        public int LanPort
        {
            set { if ((value >= 0) && (value <= 65535)) _LanPort = value; }
            get { return _LanPort; }
        }

        public int GpibNiBoardId
        {
            set { if ((value >= 0) && (value <= 99)) _GpibNiBoardId = value; }
            get { return _GpibNiBoardId; }
        }

        /// <summary>
        /// Accepts the GPIB primary address range 0 to 30; anything else keeps the previous
        /// address.
        /// </summary>
        public int GpibNiAddress
        {
            set { if ((value >= 0) && (value <= 30)) _GpibNiAddress = value; }
            get { return _GpibNiAddress; }
        }

        public Boolean GpibNiDcl
        {
            set { _GpibNiDcl = value; }
            get { return _GpibNiDcl; }
        }

        public Boolean GpibNiEoi
        {
            set { _GpibNiEoi = value; }
            get { return _GpibNiEoi; }
        }

        /// <summary>
        /// Unlike the other board id, this range starts at 1, so the field's initial 0 is outside
        /// it and the constructor must assign 1 explicitly.
        /// </summary>
        public int GpibContecBoardId
        {
            set { if ((value >= 1) && (value <= 4)) _GpibContecBoardId = value; }
            get { return _GpibContecBoardId; }
        }

        public int GpibContecAddress
        {
            set { if ((value >= 0) && (value <= 30)) _GpibContecAddress = value; }
            get { return _GpibContecAddress; }
        }

        public Boolean GpibContecDcl
        {
            set { _GpibContecDcl = value; }
            get { return _GpibContecDcl; }
        }

        public Boolean GpibContecEoi
        {
            set { _GpibContecEoi = value; }
            get { return _GpibContecEoi; }
        }

        public string VisaAddress
        {
            set { _VisaAddress = value; }
            get { return _VisaAddress; }
        }

        public Boolean VisaDcl
        {
            set { _VisaDcl = value; }
            get { return _VisaDcl; }
        }

        public Boolean VisaEom
        {
            set { _VisaEom = value; }
            get { return _VisaEom; }
        }

        /// <summary>
        /// The setter stores the caller's list reference itself, so later changes made through that
        /// list show up here.
        /// </summary>
        public List<VirtualCommand> VirtualCommand
        {
            set { _VirtualCommand = value; }
            get { return _VirtualCommand; }
        }

        public Boolean VirtualScpi
        {
            set { _VirtualScpi = value; }
            get { return _VirtualScpi; }
        }

        /// <summary>
        /// All defaults go through the property setters, so each must lie inside its setter's range
        /// or the field would silently stay at zero, false or null.
        /// </summary>
        public InterfaceParameter()
        {
            InterfaceType = 0;
            Terminator = 1;
            Charset = 0;

            RsComPort = "";
            RsSpeed = 9600;
            RsData = 1;
            RsParity = 0;
            RsStopBits = 0;
            RsFlowXon = false;
            RsFlowRts = true;
            RsFlowDsr = true;

            LanIp = "192.168.1.1";
            LanPort = 6866;

            GpibNiBoardId = 0;
            GpibNiAddress = 1;
            GpibNiDcl = true;
            GpibNiEoi = true;

            GpibContecBoardId = 1;
            GpibContecAddress = 1;
            GpibContecDcl = true;
            GpibContecEoi = true;

            VisaAddress = "";
            VisaDcl = true;
            VisaEom = false;

            // Starts empty; the count-taking constructor or AdjustVirtualCommand fills it before
            // InitializeVirtualCommand indexes it.
            VirtualCommand = new List<VirtualCommand>();
            VirtualScpi = true;
        }

        /// <summary>
        /// Creates count blank canned replies and then seeds entry 0, so count must be at least 1
        /// because seeding indexes the first slot directly.
        /// </summary>
        public InterfaceParameter(int count) : this()
        {
            for (int i = 0; i < count; i++) {
                VirtualCommand.Add(new VirtualCommand());
            }

            InitializeVirtualCommand();
        }

        /// <summary>
        /// Returns null for any index outside the list instead of throwing; for example, index 3 on
        /// a three-entry list gives null.
        /// </summary>
        public VirtualCommand GetVirtualCommand(int index)
        {
            if ((index < 0) || (index >= VirtualCommand.Count)) {
                return null;
            }

            return VirtualCommand[index];
        }

        /// <summary>
        /// Grows the list up to count but never shrinks it: with 3 entries, count 5 adds two and
        /// count 2 adds none. Entry 0 is re-seeded either way, overwriting any edit made to it.
        /// </summary>
        public void AdjustVirtualCommand(int count)
        {
            count -= VirtualCommand.Count;
            for (int i = 0; i < count; i++) {
                VirtualCommand.Add(new VirtualCommand());
            }

            InitializeVirtualCommand();
        }

        public void InitializeVirtualCommand()
        {
            // Slot 0 is reserved for the :INPUT? query and its ${INPUT} reply, and it is restored
            // on every call.
            VirtualCommand[0].Command = ":INPUT?";
            VirtualCommand[0].Response = "${INPUT}";
        }
    }

    // シーケンスメーカーのパラメータのクラス
    [Serializable]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class SequenceMakerParameter : ISequenceMakerParameter
    {
        private ControlParameter _ControlParameter;
        private OptionParameter _OptionParameter;
        private IntervalParameter _IntervalParameter;
        private List<InterfaceParameter> _InterfaceParameter;

        public ControlParameter ControlParameter
        {
            set { _ControlParameter = value; }
            get { return _ControlParameter; }
        }

        public OptionParameter OptionParameter
        {
            set { _OptionParameter = value; }
            get { return _OptionParameter; }
        }

        public IntervalParameter IntervalParameter
        {
            set { _IntervalParameter = value; }
            get { return _IntervalParameter; }
        }

        public List<InterfaceParameter> InterfaceParameter
        {
            set { _InterfaceParameter = value; }
            get { return _InterfaceParameter; }
        }

        /// <summary>
        /// Creates empty sub-settings and an empty connection list; the three-count constructor is
        /// what populates them.
        /// </summary>
        public SequenceMakerParameter()
        {
            ControlParameter = new ControlParameter();
            OptionParameter = new OptionParameter();
            IntervalParameter = new IntervalParameter();
            InterfaceParameter = new List<InterfaceParameter>();
        }

        /// <summary>
        /// Adds interfaceCount connections, each with virtualInterfaceCommandCount canned replies,
        /// then separateDelimiterCount empty delimiters, and finally lets OptionParameter
        /// initialize them. For example, (2, 4, 3) gives two connections of four replies each and
        /// three delimiters.
        /// </summary>
        public SequenceMakerParameter(int interfaceCount, int virtualInterfaceCommandCount, int separateDelimiterCount) : this()
        {
            for (int i = 0; i < interfaceCount; i++) {
                InterfaceParameter.Add(new InterfaceParameter(virtualInterfaceCommandCount));
            }

            for (int i = 0; i < separateDelimiterCount; i++) {
                OptionParameter.SeparateDelimiter.Add("");
            }

            OptionParameter.InitializeSeparateDelimiter();
        }

        /// <summary>
        /// An out-of-range index gives null, the same as InterfaceParameter.GetVirtualCommand.
        /// </summary>
        public InterfaceParameter GetInterfaceParameter(int index)
        {
            if ((index < 0) || (index >= InterfaceParameter.Count)) {
                return null;
            }

            return InterfaceParameter[index];
        }

        /// <summary>
        /// Only appends connections until interfaceCount is reached. Existing connections keep
        /// their reply lists, and an interfaceCount below the current count changes nothing.
        /// </summary>
        public void AdjustInterfaceParameter(int interfaceCount, int virtualInterfaceCommandCount)
        {
            int count = interfaceCount - InterfaceParameter.Count;
            for (int i = 0; i < count; i++) {
                InterfaceParameter.Add(new InterfaceParameter(virtualInterfaceCommandCount));
            }
        }

        /// <summary>
        /// Grows every connection's reply list to the given count and re-seeds each first entry.
        /// </summary>
        public void AdjustVirtualCommand(int virtualInterfaceCommandCount)
        {
            for (int i = 0; i < InterfaceParameter.Count; i++) {
                InterfaceParameter[i].AdjustVirtualCommand(virtualInterfaceCommandCount);
            }
        }

        /// <summary>
        /// Restores the first canned reply of every connection without changing any list size.
        /// </summary>
        public void InitializeVirtualCommand()
        {
            for (int i = 0; i < InterfaceParameter.Count; i++) {
                InterfaceParameter[i].InitializeVirtualCommand();
            }
        }
    }
}
