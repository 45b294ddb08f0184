/*
 * Describes one instrument link: which kind it is and the settings for every kind, held side by
 * side in one object so that switching the type keeps the other values. InterfaceType, Terminator,
 * Charset, parity and stop bits are plain ints holding enum values, which lets COM hosts pass
 * numbers. The parameterless constructor fills a default for every field. Simulated command and
 * response pairs live in the VirtualCommand list, which COM callers reach through
 * GetVirtualCommand.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

/*
*************************************************
INTERFACE_TYPE       : interface type
    NONE             : interface not used
    RS_USB           : RS-232C, USB
    LAN              : Ethernet
    GPIB_NI          : GPIB-USB-HS(NI-488.2)
    GPIB_CONTEC      : GPIB-USB(CONTEC)
    VISA             : USBTMC(VISA)
    VIRTUAL          : VIRTUAL

Terminator           : terminator
Charset              : character code

[RS-232C USB]
rsComPort            : com port
rsSpeed              : baud rate
rsData               : data bits
rsParity             : parity
rsStopBits           : stop bits
rsFlowXon            : flow control XON/XOFF
rsFlowRts            : flow control RTS/CTS
rsFlowDsr            : flow control DTR/DSR

[Ethernet]
lanIp                : IP address
lanPort              : port number

[GPIB(NI-488.2)]
gpibNiBoardId        : NI board ID
gpibNiAddress        : GPIB address
gpibNiDcl            : send DCL

[GPIB(CONTEC)]
gpibContecBoardId    : CONTEC board ID
gpibContecAddress    : GPIB address
gpibContecDcl        : send DCL
gpibContecEoi        : NOT USED

[USBTMC(VISA)]
visaAddress          : VISA address
visaEom              : NOT USED

*************************************************
*/

namespace SequenceMaker {
#region "enum & interface"
    /// <summary>
    /// Values are numbered from 0 in declaration order, NONE 0 through VIRTUAL 6, and InterfaceType
    /// stores that number, so LAN is 2; inserting or reordering members changes what every stored
    /// number means.
    /// </summary>
    public enum INTERFACE_TYPE {
        NONE,
        RS_USB,
        LAN,
        GPIB_NI,
        GPIB_CONTEC,
        VISA,
        VIRTUAL
    };

    [ComVisible(true)]
    public interface IInterfaceParameter {
        /// <summary>
        /// Any int is accepted; nothing here checks that it matches an INTERFACE_TYPE member.
        /// </summary>
        int InterfaceType { get; set; }
        int Terminator { get; set; }
        int Charset { get; set; }
        string RsComPort { get; set; }
        int RsSpeed { get; set; }
        int RsData { get; set; }
        int RsParity { get; set; }
        int RsStopBits { get; set; }
        bool RsFlowXon { get; set; }
        bool RsFlowRts { get; set; }
        bool RsFlowDsr { get; set; }
        string LanIp { get; set; }
        int LanPort { get; set; }
        int GpibNiBoardId { get; set; }
        int GpibNiAddress { get; set; }
        bool GpibNiDcl { get; set; }
        bool GpibNiEoi { get; set; }
        int GpibContecBoardId { get; set; }
        int GpibContecAddress { get; set; }
        bool GpibContecDcl { get; set; }
        bool GpibContecEoi { get; set; }
        string VisaAddress { get; set; }
        bool VisaDcl { get; set; }
        bool VisaEom { get; set; }
        /// <summary>
        /// A generic list cannot be marshaled to COM, so COM clients use GetVirtualCommand(index)
        /// for single entries.
        /// </summary>
        List<VirtualCommand> VirtualCommand { get; set; }
        bool VirtualScpi { get; set; }
        VirtualCommand GetVirtualCommand(int index);
    }
#endregion

#region "class"
    public partial class InterfaceParameter : IInterfaceParameter {
        /// <summary>
        /// For .NET code; the virtualCommand list is stored by reference, not copied, and null is
        /// accepted, which makes later GetVirtualCommand calls throw.
        /// </summary>
        public InterfaceParameter(
            int interfaceType,
            int terminator,
            int charset,
            string rsComPort,
            int rsSpeed,
            int rsData,
            int rsParity,
            int rsStopBits,
            bool rsFlowXon,
            bool rsFlowRts,
            bool rsFlowDsr,
            string lanIp,
            int lanPort,
            int gpibNiBoardId,
            int gpibNiAddress,
            bool gpibNiDcl,
            bool gpibNiEoi,
            int gpibContecBoardId,
            int gpibContecAddress,
            bool gpibContecDcl,
            bool gpibContecEoi,
            string visaAddress,
            bool visaEom,
            List<VirtualCommand> virtualCommand,
            bool virtualScpi
        ) {
            this.InterfaceType = interfaceType;
            this.Terminator = terminator;
            this.Charset = charset;
            this.RsComPort = rsComPort;
            this.RsSpeed = rsSpeed;
            this.RsData = rsData;
            this.RsParity = rsParity;
            this.RsStopBits = rsStopBits;
            this.RsFlowXon = rsFlowXon;
            this.RsFlowRts = rsFlowRts;
            this.RsFlowDsr = rsFlowDsr;
            this.LanIp = lanIp;
            this.LanPort = lanPort;
            this.GpibNiBoardId = gpibNiBoardId;
            this.GpibNiAddress = gpibNiAddress;
            this.GpibNiDcl = gpibNiDcl;
            this.GpibNiEoi = gpibNiEoi;
            this.GpibContecBoardId = gpibContecBoardId;
            this.GpibContecAddress = gpibContecAddress;
            this.GpibContecDcl = gpibContecDcl;
            this.GpibContecEoi = gpibContecEoi;
            this.VisaAddress = visaAddress;
            this.VisaEom = visaEom;
            this.VirtualCommand = virtualCommand;
            this.VirtualScpi = virtualScpi;
        }

    }
#endregion
}
