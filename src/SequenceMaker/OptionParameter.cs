/*
 * Holds the tool's option flags and text settings in an object that COM hosts can create and edit.
 * The interface fixes what COM clients see, and the class implements it with auto-properties. The
 * parameterless constructor turns every flag off and leaves every string empty, except the
 * exponent format and the three delimiters. COM clients reach SeparateDelimiter by index through
 * GetSeparateDelimiter and SetSeparateDelimiter.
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
    [ComVisible(true)]
    public class OptionParameter : IOptionParameter {
        // option setting
        public bool SendCheck { get; set; }
        public bool NotOverWriteMsg { get; set; }
        public bool NotEndMsg { get; set; }
        public bool TimeLog { get; set; }
        public bool CommTimeLog { get; set; }
        public bool OverWrite { get; set; }
        public bool SeparateComma { get; set; }
        public string ExponentFormat { get; set; }
        public List<string> SeparateDelimiter { get; set; }
        public string LineAccessToken { get; set; }
        public string ContecDigitalIoDeviceName { get; set; }

        // caution setting
        public bool CameraEnable { get; set; }
        public string CameraDeviceName { get; set; }

        // constructor
        public OptionParameter() {
            SendCheck = false;
            NotOverWriteMsg = false;
            NotEndMsg = false;
            TimeLog = false;
            CommTimeLog = false;
            OverWrite = false;
            SeparateComma = false;
            // A .NET custom numeric format with two sections split by ';': the first applies to
            // positive values and zero, the second to negative values.
            ExponentFormat = "+#E+##;-#E-##";
            // Exactly three entries, so valid indexes for the delimiter methods are 0 to 2.
            SeparateDelimiter = new List<string> { ";", ";", ";" };
            LineAccessToken = "";
            ContecDigitalIoDeviceName = "";
            CameraEnable = false;
            CameraDeviceName = "";
        }
        /// <summary>
        /// Hidden from COM, which creates objects only through the parameterless constructor; the
        /// given list is stored as it is, not copied, so later edits to it show here.
        /// </summary>
        [ComVisible(false)]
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

        // get function
        public string GetSeparateDelimiter(int index) {
            return SeparateDelimiter[index];
        }
        /// <summary>
        /// Replaces an existing entry only: an index outside the list throws
        /// ArgumentOutOfRangeException rather than adding a new one.
        /// </summary>
        public void SetSeparateDelimiter(int index, string delimiter) {
            SeparateDelimiter[index] = delimiter;
        }

    }
#endregion
}
