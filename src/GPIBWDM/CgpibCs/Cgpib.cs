/*
 * Wraps a native GPIB library. The private static extern declarations bind its exported functions,
 * and each public instance method forwards its arguments to one of them and returns the native int
 * status unchanged. The class keeps no state, so the caller passes ids, addresses and settings on
 * every call. Init returns a short id through its out parameter, and the device-level calls and
 * Exit take such an id. SetEquipment derives a second id from a device id plus addresses and a
 * delimiter. Only GetErrorString and the string RecData inspect the status: they copy text out
 * when it is 0.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace GPIBWDM.CgpibCs
{
    public class Cgpib
    {
        /// <summary>
        /// No CharSet or CallingConvention is given, so every declaration here uses the defaults.
        /// String and StringBuilder parameters marshal as ANSI text, and calls use the platform's
        /// Winapi convention.
        /// </summary>
        [DllImport("CGPIB.DLL")]
        static extern int GpibInit(string pchDeviceName, ref short pshDevId);

        [DllImport("CGPIB.DLL")]
        static extern int GpibExit(short shDevId);

        /// <summary>
        /// The StringBuilder becomes a writable native character buffer sized by its capacity, and
        /// its text is copied back after the call; GetErrorString supplies one with a capacity of
        /// 256.
        /// </summary>
        [DllImport("CGPIB.DLL")]
        static extern int GpibGetErrorString(
            int lnErrorCode, 
            StringBuilder pchErrorString);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetEquipment(
            short shDevId,
            ref short pshEqpId,
            short shPrmAddr,
            short shScdAddr,
            short shDelim);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetEquipment(
            short shEqpId,
            ref short pshPrmAddr,
            ref short pshScdAddr,
            ref short pshDelim);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSendIFC(
            short shDevId, 
            short shIfcTime);

        [DllImport("CGPIB.DLL")]
        static extern int GpibChangeREN(
            short shDevId, 
            short shEnable);

        [DllImport("CGPIB.DLL")]
        static extern int GpibEnableRemote(
            short shId);

        /// <summary>
        /// Two overloads bind the same export. This one sends the managed string as a
        /// NUL-terminated ANSI copy; the next passes a byte array as a pointer to its first
        /// element, so raw bytes go through without text conversion.
        /// </summary>
        [DllImport("CGPIB.DLL")]
        static extern int GpibSendData(
            short shId,
            ref int plnSendLen,
            string pchSendBuf);
        [DllImport("CGPIB.DLL")]
        static extern int GpibSendData(
            short shId,
            ref int plnSendLen,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pbSendBuf);

        /// <summary>
        /// As with sending, one overload receives into a StringBuilder text buffer and the other
        /// into a caller-supplied byte array; in both, the length goes by ref.
        /// </summary>
        [DllImport("CGPIB.DLL")]
        static extern int GpibRecData(
            short shId,
            ref int plnRecLen,
            StringBuilder pchRecBuf);
        [DllImport("CGPIB.DLL")]
        static extern int GpibRecData(
            short shId,
            ref int plnRecLen,
            [MarshalAs(UnmanagedType.LPArray)] byte[] pbRecBuf);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetDelim(
            short shId,
            short shDelim,
            short shEoi,
            short shEos);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetDelim(
            short shId,
            ref short pshDelim,
            ref short pshEoi,
            ref short pshEos);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetTimeOut(
            short shDevId, 
            int lnTimeOut);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetTimeOut(
            short shDevId,
            ref int plnTimeOut);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetEscape(short shDevId,
            short shEnable,
            short shKeyType,
            int lnKeyCode);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetEscape(short shDevId,
            ref short pshEnable,
            short shKeyType,
            ref int plnKeyCode);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetSlowMode(
            short shDevId, 
            short shSlowTime);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetSlowMode(
            short shDevId,
            ref short pshSlowTime);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetSmoothMode(
            short shDevId, 
            short shMode);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetSmoothMode(
            short shDevId,
            ref short pshMode);

        /// <summary>
        /// LPArray arguments cross as a bare pointer to the first element with no length attached,
        /// so nothing in these declarations tells the native call how long an array is.
        /// </summary>
        [DllImport("CGPIB.DLL")]
        static extern int GpibSetAddrInfo(
            short shDevId,
            short shTalker,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshListenerArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetAddrInfo(
            short shDevId,
            ref short pshTalker,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshListenerArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSPoll(
            short shEqpId,
            ref short pshStb,
            ref short pshSrq);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSPollAll(
            short shDevId,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshAddrArray,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshStbArray,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshSrqArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibPPoll(
            short shDevId,
            ref short pshPpr);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetPPoll(
            short shDevId,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshAddrArray,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshDataLineArray,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshPolarityArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetPPoll(
            short shDevId,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshAddrArray,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshDataLineArray,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshPolarityArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibResetPPoll(
            short shDevId,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshAddrArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetPPollResponse(
            short shDevId,
            short shResponse);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetPPollResponse(
            short shDevId,
            ref short pshResponse);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetIst(short shDevId, short shIst);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetIst(
            short shDevId,
            ref short pshIst);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSendSRQ(
            short shDevId,
            short shSrqSend,
            short shStb);

        [DllImport("CGPIB.DLL")]
        static extern int GpibCheckSPoll(
            short shDevId,
            ref short pshSPoll,
            ref short pshStb);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSendCommands(
            short shDevId,
            [MarshalAs(UnmanagedType.LPArray)] short[] pshCmdArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSendTrigger(
            short shId);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSendDeviceClear(
            short shId);

        [DllImport("CGPIB.DLL")]
        static extern int GpibChangeLocal(
            short shId);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSendLocalLockout(
            short shDevId);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetStatus(
            short shDevId,
            short shSelect,
            int lnData);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetStatus(
            short shDevId,
            short shSelect,
            ref int plnData);

        [DllImport("CGPIB.DLL")]
        static extern int GpibReadLines(
            short shDevId,
            short shSelect,
            ref short pshLineStatus);

        [DllImport("CGPIB.DLL")]
        static extern int GpibFindListener(
            short shDevId,
            short shPrmAddr,
            short shScdAddr,
            ref short pshArraySize,
            [MarshalAs(UnmanagedType.LPArray)]short[] pshAddrArray);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetSignal(
            short shDevId,
            ref uint pdwwParam,
            ref uint pdwlParam);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetNotifySignal(
            short shDevId,
            uint hWnd,
            uint dwNotifySignalMask);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetNotifySignal(
            short shDevId,
            ref uint phWnd,
            ref uint pdwNotifySignalMask);

        [DllImport("CGPIB.DLL")]
        static extern int GpibSetNotifyMessage(
            short shDevId,
            int lnMessage);

        [DllImport("CGPIB.DLL")]
        static extern int GpibGetNotifyMessage(
            short shDevId,
            ref uint plnMessage);

        /// <summary>
        /// There is nothing to initialise: the class has no fields, so one instance can serve any
        /// number of ids.
        /// </summary>
        public Cgpib()
        {
        }

        /// <summary>
        /// Zeroing pshDevId only meets C#'s rule that an out value be assigned before it can be
        /// passed by ref. The caller receives whatever GpibInit leaves there, together with the
        /// returned status.
        /// </summary>
        public int Init(string pchDeviceName, out short pshDevId)
        {
            pshDevId = 0;
            return GpibInit(pchDeviceName, ref pshDevId);
        }

        public int Exit(short shDevId)
        {
            return GpibExit(shDevId);
        }

        public int GetErrorString(int lnErrorCode,out string pchErrorString)
        {
            // The one-character string "0" is the default result and stays in pchErrorString
            // whenever the native call returns anything other than 0.
            pchErrorString = new string('0', 1);
            StringBuilder pchErrorBuf = new StringBuilder(256);
            int retVal = GpibGetErrorString(lnErrorCode, pchErrorBuf);
            // Status 0 is the only value this wrapper treats as success, and only then is the
            // buffer text copied out.
            if (retVal == 0)
            {
                pchErrorString = pchErrorBuf.ToString();
            }
            return retVal;
        }

        public int SetEquipment(
            short shDevId,
            out short pshEqpId,
            short shPrmAddr,
            short shScdAddr,
            short shDelim)
        {
            // Set to 0 first for the same out-to-ref reason; the equipment id the caller gets is
            // whatever GpibSetEquipment writes back.
            pshEqpId = 0;
            return GpibSetEquipment(shDevId, ref pshEqpId, shPrmAddr, shScdAddr, shDelim);
        }

        public int GetEquipment(
            short shEqpId,
            out short pshPrmAddr, 
            out short pshScdAddr, 
            out short pshDelim)
        {
            // All three outputs start at 0 so that they can be passed by ref. After the call they
            // hold whatever the native side stored.
            pshPrmAddr = 0;
            pshScdAddr = 0;
            pshDelim = 0;
            return GpibGetEquipment(shEqpId, ref pshPrmAddr, ref pshScdAddr, ref pshDelim);
        }

        public int SendIFC(short shDevId, short shIfcTime)
        {
            return GpibSendIFC(shDevId, shIfcTime);
        }

        public int ChangeREN(short shDevId, short shEnable)
        {
            return GpibChangeREN(shDevId, shEnable);
        }

        public int EnableRemote(short shId)
        {
            return GpibEnableRemote(shId);
        }

        /// <summary>
        /// plnSendLen goes by ref, so the caller's variable reflects any value the native call
        /// writes back instead of the length passed in.
        /// </summary>
        public int SendData(short shId, ref int plnSendLen, string pchSendBuf)
        {
            return GpibSendData(shId, ref plnSendLen, pchSendBuf);
        }
        /// <summary>
        /// Byte overload for data that must not go through ANSI conversion; the array is sent
        /// starting from its first element.
        /// </summary>
        public int SendData(short shId, ref int plnSendLen, byte[] pbSendBuf)
        {
            return GpibSendData(shId, ref plnSendLen, pbSendBuf);
        }

        public int RecData(short shId, ref int plnRecLen, out string pchRecBuf)
        {
            // Uses the same "0" default as GetErrorString, replaced only when GpibRecData returns
            // 0.
            pchRecBuf = new string('0', 1);
            // The receive buffer holds at least the requested length.
            StringBuilder pchRecData = new StringBuilder(System.Math.Max(256, plnRecLen));
            // plnRecLen is both the requested length and a by-ref result, so the caller sees any
            // value the native call stores. For example, a request of 1000 gets a 1000-character
            // buffer, while a request of 100 still gets 256.
            int retVal = GpibRecData(shId, ref plnRecLen, pchRecData);
            if (retVal == 0)
            {
                // The marshalled text ends at the first NUL the native side wrote, so the string
                // can be shorter than the buffer's capacity.
                pchRecBuf = pchRecData.ToString();
            }
            return retVal;
        }
        /// <summary>
        /// No buffer is allocated here. The caller's byte array is passed as it is, so its size is
        /// the caller's choice, and plnRecLen carries the requested length in and any value the
        /// native call writes back out.
        /// </summary>
        public int RecData(short shId, ref int plnRecLen, byte[] pbRecBuf)
        {
            return GpibRecData(shId, ref plnRecLen, pbRecBuf);
        }

        public int SetDelim(
            short shId,
            short shDelim,
            short shEoi,
            short shEos)
        {
            return GpibSetDelim(shId, shDelim, shEoi, shEos);
        }

        public int GetDelim(
            short shId,
            out short pshDelim,
            out short pshEoi,
            out short pshEos)
        {
            // Zeroed for the out-to-ref rule, as in GetEquipment; the caller sees the three values
            // the native call leaves.
            pshDelim = 0;
            pshEoi = 0;
            pshEos = 0;
            return GpibGetDelim(shId, ref pshDelim, ref pshEoi, ref pshEos);
        }

        public int SetTimeOut(short shDevId, int lnTimeOut)
        {
            return GpibSetTimeOut(shDevId, lnTimeOut);
        }

        public int GetTimeOut(
            short shDevId,
            out int plnTimeOut)
        {
            plnTimeOut = 0;
            return GpibGetTimeOut(shDevId, ref plnTimeOut);
        }

        public int SetEscape(
            short shDevId,
            short shEnable,
            short shKeyType,
            int lnKeyCode)
        {
            return GpibSetEscape(shDevId, shEnable, shKeyType, lnKeyCode);
        }

        public int GetEscape(
            short shDevId,
            out short pshEnable,
            short shKeyType,
            out int plnKeyCode)
        {
            // Only pshEnable and plnKeyCode are outputs; shKeyType goes in by value and chooses
            // what is read.
            pshEnable = 0;
            plnKeyCode = 0;
            return GpibGetEscape(shDevId, ref pshEnable, shKeyType, ref plnKeyCode);
        }

        public int SetSlowMode(
            short shDevId,
            short shSlowTime)
        {
            return GpibSetSlowMode(shDevId, shSlowTime);
        }

        public int GetSlowMode(short shDevId, out short pshSlowTime)
        {
            pshSlowTime = 0;
            return GpibGetSlowMode(shDevId, ref pshSlowTime);
        }

        public int SetSmoothMode(short shDevId, short shMode)
        {
            return GpibSetSmoothMode(shDevId, shMode);
        }

        public int GetSmoothMode(short shDevId, out short pshMode)
        {
            pshMode = 0;
            return GpibGetSmoothMode(shDevId, ref pshMode);
        }

        public int SetAddrInfo(short shDevId, short shTalker, short[] pshListenerArray)
        {
            return GpibSetAddrInfo(shDevId, shTalker, pshListenerArray);
        }

        public int GetAddrInfo(
            short shDevId,
            out short pshTalker,
            ref short[]pshListenerArray)
        {
            pshTalker = 0;
            // The ref on pshListenerArray is not forwarded. The array reference goes by value as a
            // pointer, so the native call can change its elements but cannot hand back a different
            // array, and a null array arrives as a null pointer.
            return GpibGetAddrInfo(shDevId, ref pshTalker, pshListenerArray);
        }

        public int SPoll(
            short shEqpId,
            out short pshStb,
            out short pshSrq)
        {
            pshStb = 0;
            pshSrq = 0;
            return GpibSPoll(shEqpId, ref pshStb, ref pshSrq);
        }

        public int SPollAll(
            short shDevId,
            ref short[] pshAddrArray,
            ref short[] pshStbArray,
            ref short[] pshSrqArray)
        {
            // As in GetAddrInfo, the three refs are dropped and the arrays go as pointers, so only
            // their elements can change.
            return GpibSPollAll(shDevId, pshAddrArray, pshStbArray, pshSrqArray);
        }

        public int PPoll(short shDevId, out short pshPpr)
        {
            pshPpr = 0;
            return GpibPPoll(shDevId, ref pshPpr);
        }

        public int SetPPoll(
            short shDevId,
            short[] pshAddrArray,
            short[] pshDataLineArray,
            short[] pshPolarityArray)
        {
            return GpibSetPPoll(shDevId, pshAddrArray, pshDataLineArray, pshPolarityArray);
        }

        public int GetPPoll(
            short shDevId,
            ref short[] pshAddrArray,
            ref short[] pshDataLineArray,
            ref short[] pshPolarityArray)
        {
            // Likewise, the call can change only the elements of these arrays, never the arrays
            // themselves.
            return GpibGetPPoll(shDevId, pshAddrArray, pshDataLineArray, pshPolarityArray);
        }

        public int ResetPPoll(short shDevId, short[] pshAddrArray)
        {
            return GpibResetPPoll(shDevId, pshAddrArray);
        }

        public int SetPPollResponse(short shDevId, short shResponse)
        {
            return GpibSetPPollResponse(shDevId, shResponse);
        }

        public int GetPPollResponse(short shDevId, out short pshResponse)
        {
            pshResponse = 0;
            return GpibGetPPollResponse(shDevId, ref pshResponse);
        }

        public int SetIst(short shDevId, short shIst)
        {
            return GpibSetIst(shDevId, shIst);
        }

        public int SendSRQ(short shDevId, short shSrqSend, short shStb)
        {
            return GpibSendSRQ(shDevId, shSrqSend, shStb);
        }

        public int CheckSPoll(
            short shDevId,
            out short pshSPoll,
            out short pshStb)
        {
            pshSPoll = 0;
            pshStb = 0;
            return GpibCheckSPoll(shDevId, ref pshSPoll, ref pshStb);
        }

        public int SendCommands(
            short shDevId,
            short[] pshCmdArray)
        {
            // pshCmdArray goes as a pointer with no element count alongside it.
            return GpibSendCommands(shDevId, pshCmdArray);
        }

        public int SendTrigger(short shId)
        {
            return GpibSendTrigger(shId);
        }

        public int SendDeviceClear(short shId)
        {
            return GpibSendDeviceClear(shId);
        }

        public int ChangeLocal(short shId)
        {
            return GpibChangeLocal(shId);
        }

        public int SendLocalLockout(short shDevId)
        {
            return GpibSendLocalLockout(shDevId);
        }

        public int SetStatus(
            short shDevId,
            short shSelect,
            int lnData)
        {
            return GpibSetStatus(shDevId, shSelect, lnData);
        }

        public int GetStatus(
            short shDevId,
            short shSelect,
            out int plnData)
        {
            // shSelect goes in by value, and plnData, zeroed for the out-to-ref rule, carries the
            // value back.
            plnData = 0;
            return GpibGetStatus(shDevId, shSelect, ref plnData);
        }

        public int ReadLines(
            short shDevId,
            short shSelect,
            out short pshLineStatus)
        {
            pshLineStatus = 0;
            return GpibReadLines(shDevId, shSelect, ref pshLineStatus);
        }

        public int FindListener(
            short shDevId,
            short shPrmAddr,
            short shScdAddr,
            ref short pshArraySize,
            short[] pshAddrArray)
        {
            // Unlike the array wrappers above, pshArraySize is a real ref that is passed through,
            // so a count the native side stores there reaches the caller. Of pshAddrArray, only
            // the elements can change.
            return GpibFindListener(
                shDevId,
                shPrmAddr,
                shScdAddr,
                ref pshArraySize,
                pshAddrArray);
        }

        public int GetSignal(
            short shDevId,
            out uint pdwwParam,
            out uint pdwlParam)
        {
            // Both outputs start at 0 so they can be passed by ref; they come back as the native
            // call left them.
            pdwwParam = 0;
            pdwlParam = 0;
            return GpibGetSignal(shDevId, ref pdwwParam, ref pdwlParam);
        }

        public int SetNotifySignal(
            short shDevId,
            uint hWnd,
            uint dwNotifySignalMask)
        {
            // hWnd and the mask are passed as 32-bit unsigned values without any conversion.
            return GpibSetNotifySignal(shDevId, hWnd, dwNotifySignalMask);
        }

        public int GetNotifySignal(
            short shDevId,
            out uint phWnd,
            out uint pdwNotifySignalMask)
        {
            phWnd = 0;
            pdwNotifySignalMask = 0;
            return GpibGetNotifySignal(shDevId, ref phWnd, ref pdwNotifySignalMask);
        }

        public int SetNotifyMessage(
            short shDevId,
            int lnMessage)
        {
            return GpibSetNotifyMessage(shDevId, lnMessage);
        }

        public int GetNotifyMessage(
            short shDevId,
            out uint plnMessage)
        {
            plnMessage = 0;
            // plnMessage is a uint here while SetNotifyMessage takes an int, so a value set with
            // its high bit on reads back as a large positive number; e.g. -1 reads back as
            // 4294967295.
            return GpibGetNotifyMessage(shDevId, ref plnMessage);
        }
    }
}
