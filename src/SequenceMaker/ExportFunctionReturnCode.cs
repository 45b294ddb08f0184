/*
 * Defines the integer status codes that the Int32 methods of ExportFunctions return to COM
 * callers, where zero means success and each other value names the single check or operation that
 * stopped the call.
 */
namespace SequenceMaker
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ExportFunctionReturnCode
    {
        /// <summary>
        /// Callers test for this value alone; any nonzero result means the requested action did not
        /// complete.
        /// </summary>
        public const int Success = 0;
        public const int Communicating = 1;
        public const int Stopped = 2;
        public const int ArgumentTypeDifferent = 3;
        public const int InterfaceNoOutOfRange = 4;
        /// <summary>
        /// Returned by InterfaceOpen when the slot is already open; the existing connection is left
        /// as it is.
        /// </summary>
        public const int InterfaceOpend = 5;
        public const int InterfaceClosed = 6;
        public const int DriverNotInstalled = 7;
        public const int DriverVersionOutOfDate = 8;
        public const int InterfaceNotSelected = 9;
        public const int InterfaceOpenFailed = 10;
        public const int TimeoutOutOfRange = 11;
        public const int CommunicationFailed = 12;
        public const int FileNotExist = 13;
        public const int FileAccessFailed = 14;
        public const int CommandNoOutOfRange = 15;
    }
}
