using System;
using System.Collections.Generic;

namespace SequenceMaker
{
    /// <summary>
    /// Settings for one instrument connection. Every ranged setter silently ignores out-of-range
    /// values and keeps the previous one, so a bad value from a COM caller leaves the field
    /// unchanged rather than failing.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class InterfaceParameter : IInterfaceParameter
    {
        private int _InterfaceType;
        private int _Terminator;
        private int _Charset;
        private string _RsComPort;
        private int _RsSpeed;
        private int _RsData;
        private int _RsParity;
        private int _RsStopBits;
        private bool _RsFlowXon;
        private bool _RsFlowRts;
        private bool _RsFlowDsr;
        private string _LanIp;
        private int _LanPort;
        private int _GpibNiBoardId;
        private int _GpibNiAddress;
        private bool _GpibNiDcl;
        private bool _GpibNiEoi;
        private int _GpibContecBoardId;
        private int _GpibContecAddress;
        private bool _GpibContecDcl;
        private bool _GpibContecEoi;
        private string _VisaAddress;
        private bool _VisaEom;
        private List<VirtualCommand> _VirtualCommand;
        private bool _VirtualScpi;

        public int InterfaceType
        {
            get
            {
                return _InterfaceType;
            }
            set
            {
                // Accepts 0 through 6; anything else is dropped without error.
                if (value >= 0 && value <= 6)
                {
                    _InterfaceType = value;
                }
            }
        }

        public int Terminator
        {
            get
            {
                return _Terminator;
            }
            set
            {
                // Accepts 0 through 3; the default set by the constructor is 1.
                if (value >= 0 && value <= 3)
                {
                    _Terminator = value;
                }
            }
        }

        public int Charset
        {
            get
            {
                return _Charset;
            }
            set
            {
                if (value >= 0 && value <=2)
                {
                    _Charset = value;
                }
            }
        }

        public string RsComPort
        {
            get
            {
                return _RsComPort;
            }
            set
            {
                _RsComPort = value;
            }
        }

        public int RsSpeed
        {
            get
            {
                return _RsSpeed;
            }
            set
            {
                // Only these baud rates are stored; any other number, including a plausible one
                // such as 2400, leaves the previous speed in place.
                switch (value)
                {
                    case 4800:
                    case 9600:
                    case 14400:
                    case 19200:
                    case 38400:
                    case 57600:
                    case 115200:
                        _RsSpeed = value;
                        break;
                    default:
                        break;
                }
            }
        }

        public int RsData
        {
            get
            {
                return _RsData;
            }
            set
            {
                // Stored as an index 0 or 1, not as a bit count, so passing 8 is ignored.
                if (value >= 0 && value <= 1)
                {
                    _RsData = value;
                }
            }
        }

        public int RsParity
        {
            get
            {
                return _RsParity;
            }
            set
            {
                if (value >= 0 && value <= 2)
                {
                    _RsParity = value;
                }
            }
        }

        public int RsStopBits
        {
            get
            {
                return _RsStopBits;
            }
            set
            {
                if (value >= 0 && value <= 1)
                {
                    _RsStopBits = value;
                }
            }
        }

        public bool RsFlowXon
        {
            get
            {
                return _RsFlowXon;
            }
            set
            {
                _RsFlowXon = value;
            }
        }

        public bool RsFlowRts
        {
            get
            {
                return _RsFlowRts;
            }
            set
            {
                _RsFlowRts = value;
            }
        }

        public bool RsFlowDsr
        {
            get
            {
                return _RsFlowDsr;
            }
            set
            {
                _RsFlowDsr = value;
            }
        }

        public string LanIp
        {
            get
            {
                return _LanIp;
            }
            set
            {
                _LanIp = value;
            }
        }

        public int LanPort
        {
            get
            {
                return _LanPort;
            }
            set
            {
                // The full unsigned 16-bit port range, 0 through 65535.
                if (value >= 0 && value <= 65535)
                {
                    _LanPort = value;
                }
            }
        }

        public int GpibNiBoardId
        {
            get
            {
                return _GpibNiBoardId;
            }
            set
            {
                // Board ids 0 through 99 are accepted here, unlike the other GPIB board id, which
                // starts at 1.
                if (value >= 0 && value <= 99)
                {
                    _GpibNiBoardId = value;
                }
            }
        }

        public int GpibNiAddress
        {
            get
            {
                return _GpibNiAddress;
            }
            set
            {
                // Primary GPIB addresses run 0 through 30.
                if (value >= 0 && value <= 30)
                {
                    _GpibNiAddress = value;
                }
            }
        }

        public bool GpibNiDcl
        {
            get
            {
                return _GpibNiDcl;
            }
            set
            {
                _GpibNiDcl = value;
            }
        }

        public bool GpibNiEoi
        {
            get
            {
                return _GpibNiEoi;
            }
            set
            {
                _GpibNiEoi = value;
            }
        }

        public int GpibContecBoardId
        {
            get
            {
                return _GpibContecBoardId;
            }
            set
            {
                // Starts at 1, so the constructor default of 1 is the lowest accepted value; 0 is
                // ignored.
                if (value >= 1 && value <= 4)
                {
                    _GpibContecBoardId = value;
                }
            }
        }

        public int GpibContecAddress
        {
            get
            {
                return _GpibContecAddress;
            }
            set
            {
                if (value >= 0 && value <= 30)
                {
                    _GpibContecAddress = value;
                }
            }
        }

        public bool GpibContecDcl
        {
            get
            {
                return _GpibContecDcl;
            }
            set
            {
                _GpibContecDcl = value;
            }
        }

        public bool GpibContecEoi
        {
            get
            {
                return _GpibContecEoi;
            }
            set
            {
                _GpibContecEoi = value;
            }
        }

        public string VisaAddress
        {
            get
            {
                return _VisaAddress;
            }
            set
            {
                _VisaAddress = value;
            }
        }

        public bool VisaEom
        {
            get
            {
                return _VisaEom;
            }
            set
            {
                _VisaEom = value;
            }
        }

        public List<VirtualCommand> VirtualCommand
        {
            get
            {
                return _VirtualCommand;
            }
            set
            {
                _VirtualCommand = value;
            }
        }

        public bool VirtualScpi
        {
            get
            {
                return _VirtualScpi;
            }
            set
            {
                _VirtualScpi = value;
            }
        }

        /// <summary>
        /// Defaults are assigned through the property setters, so each one must lie inside its
        /// setter's range or the field would keep its zero or null value instead.
        /// </summary>
        public InterfaceParameter()
        {
            this.InterfaceType = 0;
            this.Terminator = 1;
            this.Charset = 0;
            this.RsComPort = "";
            this.RsSpeed = 9600;
            this.RsData = 1;
            this.RsParity = 0;
            this.RsStopBits = 0;
            this.RsFlowXon = false;
            this.RsFlowRts = true;
            this.RsFlowDsr = true;
            this.LanIp = "192.168.1.1";
            this.LanPort = 6866;
            this.GpibNiBoardId = 0;
            this.GpibNiAddress = 1;
            this.GpibNiDcl = true;
            this.GpibNiEoi = true;
            this.GpibContecBoardId = 1;
            this.GpibContecAddress = 1;
            this.GpibContecDcl = true;
            this.GpibContecEoi = true;
            this.VisaAddress = "";
            this.VisaEom = false;
            // Starts empty; entry 0 must be added before InitializeVirtualCommand is called,
            // because that method indexes element 0 directly.
            this.VirtualCommand = new List<VirtualCommand>();
            this.VirtualScpi = true;
        }

        /// <summary>
        /// Creates count blank virtual commands, then seeds entry 0. A count of 0 leaves the list
        /// empty and the seeding step throws ArgumentOutOfRangeException.
        /// </summary>
        public InterfaceParameter(int count) :this()
        {
            for (int i = 0; i < count; i++)
            {
                this.VirtualCommand.Add(new VirtualCommand());
            }
            InitializeVirtualCommand();
        }

        public VirtualCommand GetVirtualCommand(int index)
        {
            // Returns null instead of throwing for an out-of-range index, so COM callers must
            // check the result.
            if (index < 0 || index >= this.VirtualCommand.Count)
            {
                return null;
            }

            return this.VirtualCommand[index];
        }

        public void AdjustVirtualCommand(int count)
        {
            // Only grows the list: when count is below the current size, adjustCount is negative,
            // the loop does not run and nothing is removed. Example: 3 existing entries and count
            // 5 add 2.
            int adjustCount = count - this.VirtualCommand.Count;
            for (int i = 0; i < adjustCount; i++)
            {
                this.VirtualCommand.Add(new VirtualCommand());
            }
            InitializeVirtualCommand();
        }

        /// <summary>
        /// Overwrites entry 0 with the default query and reply every time it is called, replacing
        /// any user edits to that entry.
        /// </summary>
        public void InitializeVirtualCommand()
        {
            this.VirtualCommand[0].Command = ":INPUT?";
            this.VirtualCommand[0].Response = "${INPUT}";
        }
    }
}
