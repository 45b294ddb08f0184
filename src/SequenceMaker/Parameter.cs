/*
 * Defines serializable, COM-visible settings classes whose instances ExportFunctions passes to the
 * Ribbon and to XML files. ControlParameter range-checks its numeric setters and drops values
 * outside the range, so the previous value stays. OptionParameter holds option flags, strings and
 * a delimiter list that can be padded to a given length and have its first three entries reset.
 * VirtualCommand pairs a command string with its response.
 */
using System;
using System.Collections.Generic;

namespace SequenceMaker
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    // ReSharper disable once InconsistentNaming
    // VSTOのアクティベーション時に登録されるんだと思うが明示的にしないとエラーになる
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class ControlParameter : IControlParameter
    {
        /* 公開プロパティ */
        public double Timeout
        {
            get => _Timeout;
            set
            {
                // An out-of-range value is ignored, not rejected with an error. Setting Timeout to
                // 0 after construction leaves it at 5, and this holds for values set during XML
                // deserialization as well.
                if (value >= 1 && value <= 9999)
                {
                    _Timeout = value;
                }
            }
        }

        public double Wait
        {
            get => _Wait;
            set
            {
                // Wait accepts 0, unlike Timeout, so no delay is a valid setting.
                if (value >= 0 && value <= 9999)
                {
                    _Wait = value;
                }
            }
        }

        public int RepeatNum
        {
            get => _RepeatNum;
            set
            {
                // An out-of-range RepeatNum such as -1 or 10000 is dropped, and the previous count
                // stays.
                if (value >= 0 && value <= 9999)
                {
                    _RepeatNum = value;
                }
            }
        }

        // インスタンスの構築
        public ControlParameter()
        {
            // The defaults go through the guarded setters and all fall inside their ranges. A
            // deserialized object keeps them for any element missing from the XML.
            Timeout = 5;
            Wait = 0;
            RepeatNum = 1;
        }

        /* Privateフィールド */
        private double _Timeout;
        private double _Wait;
        private int _RepeatNum;
    }

    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    // ReSharper disable once InconsistentNaming
    // VSTOのアクティベーション時に登録されるんだと思うが明示的にしないとエラーになる
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class OptionParameter : IOptionParameter
    {
        /* 公開プロパティ */
        public bool SendCheck
        {
            get => _SendCheck;
            set => _SendCheck = value;
        }

        public bool NotOverWriteMsg
        {
            get => _NotOverWriteMsg;
            set => _NotOverWriteMsg = value;
        }

        public bool NotEndMsg
        {
            get => _NotEndMsg;
            set => _NotEndMsg = value;
        }

        public bool TimeLog
        {
            get => _TimeLog;
            set => _TimeLog = value;
        }

        public bool CommTimeLog
        {
            get => _CommTimeLog;
            set => _CommTimeLog = value;
        }

        public bool OverWrite
        {
            get => _OverWrite;
            set => _OverWrite = value;
        }

        public bool SeparateComma
        {
            get => _SeparateComma;
            set => _SeparateComma = value;
        }

        public string ExponentFormat
        {
            get => _ExponentFormat;
            set => _ExponentFormat = value;
        }

        public string LineAccessToken
        {
            get => _LineAccessToken;
            set => _LineAccessToken = value;
        }

        public string ContecDigitalIoDeviceName
        {
            get => _ContecDigitalIoDeviceName;
            set => _ContecDigitalIoDeviceName = value;
        }

        public bool CameraEnable
        {
            get => _CameraEnable;
            set => _CameraEnable = value;
        }

        public string CameraDeviceName
        {
            get => _CameraDeviceName;
            set => _CameraDeviceName = value;
        }

        public List<string> SeparateDelimiter
        {
            get => _SeparateDelimiter;
            set => _SeparateDelimiter = value;
        }

        // インスタンスの構築
        public OptionParameter()
        {
            SendCheck = false;
            NotOverWriteMsg = false;
            NotEndMsg = false;
            TimeLog = false;
            CommTimeLog = false;
            OverWrite = false;
            SeparateComma = false;
            ExponentFormat = "###.0#########E+00";
            LineAccessToken = "";
            ContecDigitalIoDeviceName = "";
            CameraEnable = false;
            CameraDeviceName = "";
            // The parameterless constructor starts with an empty delimiter list. The counted
            // constructor and AdjustSeparateDelimiter supply the entries.
            SeparateDelimiter = new List<string>();
        }
        /// <summary>
        /// Pads the list to count entries, then presets the first three. A count of 5 gives ",",
        /// ";", "/", "", "".
        /// </summary>
        public OptionParameter(int count) : this()
        {
            for (int i = 0; i < count; i++)
            {
                SeparateDelimiter.Add("");
            }
            InitializeSeparateDelimiter();
        }

        /// <summary>
        /// Returns null instead of throwing when the index is outside the list.
        /// </summary>
        public string GetSeparateDelimiter(int index)
        {
            if (index < 0 || index >= SeparateDelimiter.Count)
            {
                return null;
            }
            return SeparateDelimiter[index];
        }

        /// <summary>
        /// An out-of-range index is silently ignored, and the list keeps its length.
        /// </summary>
        public void SetSeparateDelimiter(int index, string delimiter)
        {
            if (index < 0 || index >= SeparateDelimiter.Count)
            {
                return;
            }
            SeparateDelimiter[index] = delimiter;
        }

        public void AdjustSeparateDelimiter(int separateDelimiterCount)
        {
            // The list only ever grows: when it is already longer than requested, diff is negative
            // and the loop does not run. A target of 3 on a 5-entry list leaves 5 entries.
            var diff = separateDelimiterCount - SeparateDelimiter.Count;
            for (int i = 0; i < diff; i++)
            {
                SeparateDelimiter.Add("");
            }
            // The reset runs even when nothing was added, so any custom values in the first three
            // positions are overwritten.
            InitializeSeparateDelimiter();
        }

        public void InitializeSeparateDelimiter()
        {
            // Each position is written only if it exists, so a one-entry list gets just "," and a
            // two-entry list gets "," and ";".
            if (SeparateDelimiter.Count >= 1)
            {
                SeparateDelimiter[0] = ",";
            }
            if (SeparateDelimiter.Count >= 2)
            {
                SeparateDelimiter[1] = ";";
            }
            if (SeparateDelimiter.Count >= 3)
            {
                SeparateDelimiter[2] = "/";
            }
        }

        /* Privateフィールド */
        private bool _SendCheck;
        private bool _NotOverWriteMsg;
        private bool _NotEndMsg;
        private bool _TimeLog;
        private bool _CommTimeLog;
        private bool _OverWrite;
        private bool _SeparateComma;
        private string _ExponentFormat;
        private string _LineAccessToken;
        private string _ContecDigitalIoDeviceName;
        private bool _CameraEnable;
        private string _CameraDeviceName;
        private List<string> _SeparateDelimiter;
    }

    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    // ReSharper disable once InconsistentNaming
    // VSTOのアクティベーション時に登録されるんだと思うが明示的にしないとエラーになる
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class VirtualCommand : IVirtualCommand
    {
        /* 公開プロパティ */
        public string Command
        {
            get => _Command;
            set => _Command = value;
        }

        public string Response
        {
            get => _Response;
            set => _Response = value;
        }

        // インスタンスの構築
        public VirtualCommand()
        {
            // Both strings start empty rather than null.
            Command = "";
            Response = "";
        }

        /* Privateフィールド */
        private string _Command;
        private string _Response;
    }
}
