/*
 * Holds the tool's option flags and text settings in an object that COM hosts can create and edit.
 * The interface fixes what COM clients see; the properties and the parameterless constructor are in
 * Parameter.cs. COM clients reach SeparateDelimiter by index through GetSeparateDelimiter and
 * SetSeparateDelimiter.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SequenceMaker {
#region "interface"
    [ComVisible(true)]
    public interface IOptionParameter {
        // option setting
        bool SendCheck { get; set; }
        bool NotOverWriteMsg { get; set; }
        bool NotEndMsg { get; set; }
        bool TimeLog { get; set; }
        bool CommTimeLog { get; set; }
        bool OverWrite { get; set; }
        bool SeparateComma { get; set; }
        string ExponentFormat { get; set; }

        string LineAccessToken { get; set; }
        string ContecDigitalIoDeviceName { get; set; }

        // caution setting
        bool CameraEnable { get; set; }
        string CameraDeviceName { get; set; }

        /// <summary>
        /// COM cannot marshal a generic List, so COM clients read and change its entries through
        /// the two index methods below instead.
        /// </summary>
        List<string> SeparateDelimiter { get; set; }
        string GetSeparateDelimiter(int index);
        void SetSeparateDelimiter(int index, string delimiter);
    }
#endregion

#region "class"
    public partial class OptionParameter : IOptionParameter {
        /// <summary>
        /// For .NET code; COM creates objects only through the parameterless constructor. The
        /// given list is stored as it is, not copied, so later edits to it show here.
        /// </summary>
        public OptionParameter(
            bool sendCheck,
            bool notOverWriteMsg,
            bool notEndMsg,
            bool timeLog,
            bool commTimeLog,
            bool overWrite,
            bool separateComma,
            string exponentFormat,
            List<string> separateDelimiter,
            string lineAccessToken,
            string contecDigitalIoDeviceName,
            bool cameraEnable,
            string cameraDeviceName
        ) {
            SendCheck = sendCheck;
            NotOverWriteMsg = notOverWriteMsg;
            NotEndMsg = notEndMsg;
            TimeLog = timeLog;
            CommTimeLog = commTimeLog;
            OverWrite = overWrite;
            SeparateComma = separateComma;
            ExponentFormat = exponentFormat;
            SeparateDelimiter = separateDelimiter;
            LineAccessToken = lineAccessToken;
            ContecDigitalIoDeviceName = contecDigitalIoDeviceName;
            CameraEnable = cameraEnable;
            CameraDeviceName = cameraDeviceName;
        }
    }
#endregion
}
