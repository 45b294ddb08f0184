/*
 * Exposes a COM-visible API to an outside caller for three jobs: start, stop and query the
 * add-in's command run; read and write its settings objects and XML settings files; and talk to
 * instruments through numbered communication slots. The settings methods first check the exact
 * runtime type of their object argument and then hand it to the matching Globals.Ribbons.Ribbon
 * method. The communication methods share two parallel lists, Interface and IsOpen, indexed by a
 * 1-based interface number minus one. InterfaceOpen must succeed on a slot before InterfaceClose
 * or any send or receive call on that slot gets past the InterfaceClosed check. Results come back
 * as ExportFunctionReturnCode values, and received data comes back through ref arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GitHub.secile.Video;

namespace SequenceMaker
{
    // 独自のCOMサーバを構築(VSTO用にCOM対応)
    [System.Runtime.InteropServices.ComVisible(true)]
    // ReSharper disable once InconsistentNaming
    // VSTOのアクティベーション時に登録されるんだと思うが明示的にしないとエラーになる
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ExportFunctions : IExportFunctions
    {
        /* Privateフィールド */
        private List<Communication.Comm> Interface = new List<Communication.Comm>();
        /// <summary>
        /// Parallel to Interface: entry i describes interface number i + 1, and it becomes true
        /// only when that slot's OpenInterface call returns true.
        /// </summary>
        private List<bool> IsOpen = new List<bool>();

        // COMサーバ動作用に引数なしのコンストラクタを明示的に宣言
        public ExportFunctions()
        {
            // Both lists are sized to Ribbon.InterfaceCount so that every number passing the
            // 1..InterfaceCount checks maps to a valid index. For example, with a count of 4,
            // numbers 1 to 4 use indexes 0 to 3, and every slot starts as null and closed.
            Interface = Enumerable.Repeat<Communication.Comm>(null, Ribbon.InterfaceCount).ToList();
            IsOpen = Enumerable.Repeat(false, Ribbon.InterfaceCount).ToList();
        }

        /* 継承したメソッド */
        // Start() コマンド実行開始
        public Int32 Start()
        {
            // A second Start while the Ribbon reports a run in progress is refused with
            // Communicating, and the run is not restarted.
            if (Globals.Ribbons.Ribbon.CommandGetStatus())
            {
                return ExportFunctionReturnCode.Communicating;
            }
            Globals.Ribbons.Ribbon.CommandStart();
            return ExportFunctionReturnCode.Success;
        }

        // Stop() コマンド実行停止
        public Int32 Stop()
        {
            // Stop on an idle Ribbon reports Stopped instead of Success, so callers can tell that
            // nothing was halted.
            if (!Globals.Ribbons.Ribbon.CommandGetStatus())
            {
                return ExportFunctionReturnCode.Stopped;
            }
            Globals.Ribbons.Ribbon.CommandStop();
            return ExportFunctionReturnCode.Success;
        }

        // GetStatus() コマンド実行中(コマンド未入力)か停止中かの取得
        public Int32 GetStatus()
        {
            // Maps the Ribbon's single running flag onto the two return codes: true gives
            // Communicating, false gives Stopped.
            if (!Globals.Ribbons.Ribbon.CommandGetStatus())
            {
                return ExportFunctionReturnCode.Stopped;
            }
            return ExportFunctionReturnCode.Communicating;
        }

        // GetControlSetting() SetControlSetting() コントロール設定の読出し
        public Int32 GetControlSetting(ref object controlSetting)
        {
            // The comparison needs the exact type, so a derived class is rejected as well. A null
            // argument throws at GetType before any code is returned.
            if (controlSetting.GetType() != typeof(ControlParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            // The cast keeps the caller's object reference. The result reaches the caller only
            // through changes the Ribbon makes to that object, because the local passed by ref is
            // never copied back into controlSetting.
            ControlParameter controlParameter = (ControlParameter)controlSetting;
            Globals.Ribbons.Ribbon.CommandGetControlSetting(ref controlParameter);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// The object itself is handed to the Ribbon, so later changes the caller makes to it are
        /// not isolated from the Ribbon by any copy made here.
        /// </summary>
        public Int32 SetControlSetting(object controlSetting)
        {
            if (controlSetting.GetType() != typeof(ControlParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            Globals.Ribbons.Ribbon.CommandSetControlSetting((ControlParameter)controlSetting);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Same pattern as GetControlSetting: an exact type check, then the Ribbon fills the
        /// caller's OptionParameter object.
        /// </summary>
        public Int32 GetOptionSetting(ref object optionSetting)
        {
            if (optionSetting.GetType() != typeof(OptionParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            OptionParameter optionParameter = (OptionParameter)optionSetting;
            Globals.Ribbons.Ribbon.CommandGetOptionSetting(ref optionParameter);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// An exact type check, then the OptionParameter goes to the Ribbon unchanged.
        /// </summary>
        public Int32 SetOptionSetting(object optionSetting)
        {
            if (optionSetting.GetType() != typeof(OptionParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            Globals.Ribbons.Ribbon.CommandSetOptionSetting((OptionParameter)optionSetting);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// The checks run in a fixed order: argument type, then interface number, then command
        /// number. The first one that fails decides the code, so a wrong type with interfaceNo 0
        /// returns ArgumentTypeDifferent, not InterfaceNoOutOfRange.
        /// </summary>
        public Int32 GetVirtualCommand(ref object virtualCommand, Int32 interfaceNo, Int32 commandNo)
        {
            if (virtualCommand.GetType() != typeof(VirtualCommand))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            // Command numbers are 1-based, like interface numbers. A value of 0 or anything above
            // Ribbon.VirtualInterfaceCommandCount is rejected before the Ribbon is called.
            if ((commandNo < 1) || (commandNo > Ribbon.VirtualInterfaceCommandCount))
            {
                return ExportFunctionReturnCode.CommandNoOutOfRange;
            }
            VirtualCommand virtualCommand2 = (VirtualCommand)virtualCommand;
            Globals.Ribbons.Ribbon.CommandGetVirtualCommand(ref virtualCommand2, interfaceNo, commandNo);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Uses the same three checks, in the same order, as GetVirtualCommand before storing the
        /// command for the given interface and command slot.
        /// </summary>
        public Int32 SetVirtualCommand(object virtualCommand, Int32 interfaceNo, Int32 commandNo)
        {
            if (virtualCommand.GetType() != typeof(VirtualCommand))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if ((commandNo < 1) || (commandNo > Ribbon.VirtualInterfaceCommandCount))
            {
                return ExportFunctionReturnCode.CommandNoOutOfRange;
            }
            Globals.Ribbons.Ribbon.CommandSetVirtualCommand((VirtualCommand)virtualCommand, interfaceNo, commandNo);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// An exact type check, then the interface number is checked against
        /// 1..Ribbon.InterfaceCount, then the Ribbon fills the caller's object.
        /// </summary>
        public Int32 GetInterfaceSetting(ref object interfaceSetting, Int32 interfaceNo)
        {
            if (interfaceSetting.GetType() != typeof(InterfaceParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            InterfaceParameter interfaceParameter = (InterfaceParameter)interfaceSetting;
            Globals.Ribbons.Ribbon.CommandGetInterfaceSetting(ref interfaceParameter, interfaceNo);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// After the same two checks as the getter, the InterfaceParameter is given to the Ribbon
        /// for the numbered slot.
        /// </summary>
        public Int32 SetInterfaceSetting(object interfaceSetting, Int32 interfaceNo)
        {
            if (interfaceSetting.GetType() != typeof(InterfaceParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            Globals.Ribbons.Ribbon.CommandSetInterfaceSetting((InterfaceParameter)interfaceSetting, interfaceNo);

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Fills each part of the caller's aggregate object in place: control, option and interval
        /// settings, then every interface entry.
        /// </summary>
        public Int32 GetSequenceMakerSetting(ref object sequenceMakerSetting)
        {
            if (sequenceMakerSetting.GetType() != typeof(SequenceMakerParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            SequenceMakerParameter sequenceMakerParameter = (SequenceMakerParameter)sequenceMakerSetting;

            // Each sub-object is read out of the aggregate into a local so that it can be passed
            // by ref. The Ribbon must change these objects in place for the aggregate to see the
            // values.
            ControlParameter controlParameter = sequenceMakerParameter.ControlParameter;
            Globals.Ribbons.Ribbon.CommandGetControlSetting(ref controlParameter);
            OptionParameter optionParameter = sequenceMakerParameter.OptionParameter;
            Globals.Ribbons.Ribbon.CommandGetOptionSetting(ref optionParameter);
            IntervalParameter intervalParameter = sequenceMakerParameter.IntervalParameter;
            Globals.Ribbons.Ribbon.CommandGetIntervalSetting(ref intervalParameter);
            // The loop is bounded by the caller's list length rather than Ribbon.InterfaceCount.
            // It turns the 0-based list index into the Ribbon's 1-based number, so index 0 becomes
            // interface 1.
            for (var interfaceNo = 0; interfaceNo < sequenceMakerParameter.InterfaceParameter.Count; interfaceNo++)
            {
                InterfaceParameter interfaceParameter = sequenceMakerParameter.InterfaceParameter[interfaceNo];
                Globals.Ribbons.Ribbon.CommandGetInterfaceSetting(ref interfaceParameter, interfaceNo + 1);
            }

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Pushes the aggregate to the Ribbon in a fixed order: control, option and interval
        /// settings, then each interface entry, numbered from 1 by list position.
        /// </summary>
        public Int32 SetSequenceMakerSetting(object sequenceMakerSetting)
        {
            if (sequenceMakerSetting.GetType() != typeof(SequenceMakerParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            Globals.Ribbons.Ribbon.CommandSetControlSetting(((SequenceMakerParameter)sequenceMakerSetting).ControlParameter);
            Globals.Ribbons.Ribbon.CommandSetOptionSetting(((SequenceMakerParameter)sequenceMakerSetting).OptionParameter);
            Globals.Ribbons.Ribbon.CommandSetIntervalSetting(((SequenceMakerParameter)sequenceMakerSetting).IntervalParameter);
            for (int interfaceNo = 0; interfaceNo < ((SequenceMakerParameter)sequenceMakerSetting).InterfaceParameter.Count; interfaceNo++)
            {
                Globals.Ribbons.Ribbon.CommandSetInterfaceSetting(((SequenceMakerParameter)sequenceMakerSetting).InterfaceParameter[interfaceNo], interfaceNo + 1);
            }

            return ExportFunctionReturnCode.Success;
        }

        // ReadSequenceMakerSetting() ファイルからコマンドサーバ設定の読出し
        public Int32 ReadSequenceMakerSetting(ref object sequenceMakerSetting, string pathname)
        {
            // Loads settings from an XML file. On success the caller's ref argument is replaced by
            // a newly deserialized object; the object the caller passed in is not filled.
            if (sequenceMakerSetting.GetType() != typeof(SequenceMakerParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            // File.Exists also returns false for a null, empty or invalid path, and when the
            // caller lacks permission, so all of those cases report FileNotExist.
            if (!File.Exists(pathname))
            {
                return ExportFunctionReturnCode.FileNotExist;
            }
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(SequenceMakerParameter));
                // UTF-8 without a byte order mark matches what WriteSequenceMakerSetting produces.
                // StreamReader still detects a byte order mark if the file has one.
                using (var streamReader = new StreamReader(pathname, new System.Text.UTF8Encoding(false)))
                {
                    sequenceMakerSetting = (SequenceMakerParameter)xmlSerializer.Deserialize(streamReader);
                }

                var sequenceMakerParameter = (SequenceMakerParameter)sequenceMakerSetting;
                // The loaded data is brought into line with the current Ribbon counts before
                // return. The delimiter step pads a short list and then resets the first three
                // entries, so a file holding one delimiter ends up with SeparateDelimiterCount
                // entries that start ",", ";", "/".
                sequenceMakerParameter.AdjustInterfaceParameter(Ribbon.InterfaceCount, Ribbon.VirtualInterfaceCommandCount);
                sequenceMakerParameter.AdjustVirtualCommand(Ribbon.VirtualInterfaceCommandCount);
                sequenceMakerParameter.InitializeVirtualCommand();
                sequenceMakerParameter.OptionParameter.AdjustSeparateDelimiter(Ribbon.SeparateDelimiterCount);
                sequenceMakerParameter.OptionParameter.InitializeSeparateDelimiter();

                return ExportFunctionReturnCode.Success;
            }
            catch (Exception)
            {
                // Any exception from deserializing or adjusting becomes FileAccessFailed. If the
                // failure comes after the deserialize step, the caller's reference already points
                // at the new object.
                return ExportFunctionReturnCode.FileAccessFailed;
            }
        }

        // WriteSequenceMakerSetting() ファイルへのコマンドサーバ設定の書込み
        public Int32 WriteSequenceMakerSetting(object sequenceMakerSetting, string pathname)
        {
            // Serializes the caller's object to XML only after confirming it is exactly a
            // SequenceMakerParameter, which is the type the serializer is built for.
            if (sequenceMakerSetting.GetType() != typeof(SequenceMakerParameter))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            try
            {
                var xmlSerializer = new XmlSerializer(typeof(SequenceMakerParameter));
                // Passing false for append means an existing file is overwritten, not extended.
                // The encoding writes UTF-8 with no byte order mark.
                using (var streamWriter = new StreamWriter(pathname, false, new System.Text.UTF8Encoding(false)))
                {
                    xmlSerializer.Serialize(streamWriter, sequenceMakerSetting);
                }
                return ExportFunctionReturnCode.Success;
            }
            catch (Exception)
            {
                // Any exception from opening, serializing or closing the file is reported as
                // FileAccessFailed. A partly written file may remain on disk.
                return ExportFunctionReturnCode.FileAccessFailed;
            }
        }

        // CreateControlParameter() コマンドサーバ用の設定クラスを取得
        public ControlParameter CreateControlParameter()
        {
            // The factory methods let COM callers get instances that pass the exact-type checks
            // above. The sized ones are built with the Ribbon's current counts.
            return new ControlParameter();
        }

        public OptionParameter CreateOptionParameter()
        {
            // Built with Ribbon.SeparateDelimiterCount entries, the first three of which are
            // preset by OptionParameter's counted constructor.
            return new OptionParameter(Ribbon.SeparateDelimiterCount);
        }

        public VirtualCommand CreateVirtualCommand()
        {
            return new VirtualCommand();
        }

        public InterfaceParameter CreateInterfaceParameter()
        {
            // Sized to the number of virtual commands one interface can hold.
            return new InterfaceParameter(Ribbon.VirtualInterfaceCommandCount);
        }

        public SequenceMakerParameter CreateSequenceMakerParameter()
        {
            // Built from all three Ribbon counts, which are the same counts that
            // ReadSequenceMakerSetting adjusts loaded files to.
            return new SequenceMakerParameter(Ribbon.InterfaceCount, Ribbon.VirtualInterfaceCommandCount, Ribbon.SeparateDelimiterCount);
        }

        public BinaryData CreateBinaryData()
        {
            return new BinaryData();
        }

        // InterfaceOpen() インターフェースのオープン
        public Int32 InterfaceOpen(Int32 interfaceNo)
        {
            // Opens the numbered slot using the connection type and parameters stored per slot in
            // the application settings.
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            // A repeat open on an already open slot returns InterfaceOpend and leaves the existing
            // connection untouched.
            if (IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceOpend;
            }

            // These defaults are used for any value a connection type does not set. For example,
            // LAN sets only address and port, and its OpenInterface call passes just address,
            // port, terminator and charset.
            Int32 majorPart, minorPart;
            var address = "";
            var port = "";
            var term = "";
            var charset = "";
            Int32 dataBits = 8;
            var parity = System.IO.Ports.Parity.None;
            var stopBits = System.IO.Ports.StopBits.One;
            var handshake = System.IO.Ports.Handshake.None;
            bool rts = true, dsr = true, eoi = true, dcl = true, eom = false;
            List<VirtualCommand> virtualInterface = null;
            bool virtualScpi = true;

            // Every per-slot setting is stored as a string and parsed here. A non-numeric or
            // non-boolean entry makes int.Parse or bool.Parse throw, and this method does not
            // catch it.
            var type = int.Parse(Properties.Settings.Default.Interface[interfaceNo - 1]);    // 接続方式インデックス
            // The stored terminator and charset indexes select entries from the Comm lookup
            // tables.
            term = Communication.Comm.TERM_STR[int.Parse(Properties.Settings.Default.InterfaceTerminator[interfaceNo - 1])];
            charset = Communication.Comm.CHARSET_STR[int.Parse(Properties.Settings.Default.InterfaceCharset[interfaceNo - 1])];
            switch ((INTERFACE_TYPE)type)
            {
                case INTERFACE_TYPE.RS_USB:
                    // The new object goes into the slot before any later check. A failed open
                    // afterwards leaves it in the slot while IsOpen stays false.
                    Interface[interfaceNo - 1] = new Communication.RS_232C_USB();
                    // アドレス
                    address = Communication.Comport.GetComportNo(Properties.Settings.Default.InterfaceRsComport[interfaceNo - 1]);
                    port = Properties.Settings.Default.InterfaceRsSpeed[interfaceNo - 1];
                    dataBits = Communication.RS_232C_USB.DATA_BITS[int.Parse(Properties.Settings.Default.InterfaceRsData[interfaceNo - 1])];
                    parity = Communication.RS_232C_USB.PARITY[int.Parse(Properties.Settings.Default.InterfaceRsParity[interfaceNo - 1])];
                    stopBits = Communication.RS_232C_USB.STOP_BITS[int.Parse(Properties.Settings.Default.InterfaceRsStopBits[interfaceNo - 1])];
                    // The XON flag picks the handshake mode, and the RTS and DSR flags are passed
                    // to OpenInterface on their own.
                    handshake = bool.Parse(Properties.Settings.Default.InterfaceRsFlowXon[interfaceNo - 1]) ? System.IO.Ports.Handshake.XOnXOff : System.IO.Ports.Handshake.None;
                    rts = bool.Parse(Properties.Settings.Default.InterfaceRsFlowRts[interfaceNo - 1]);
                    dsr = bool.Parse(Properties.Settings.Default.InterfaceRsFlowDsr[interfaceNo - 1]);
                    break;
                case INTERFACE_TYPE.LAN:
                    Interface[interfaceNo - 1] = new Communication.LAN();
                    // アドレス
                    address = Properties.Settings.Default.InterfaceLanIp[interfaceNo - 1];
                    port = Properties.Settings.Default.InterfaceLanPort[interfaceNo - 1];
                    break;
                case INTERFACE_TYPE.GPIB_NI:
                    Interface[interfaceNo - 1] = new Communication.GPIB_NI();
                    // アドレス
                    address = Tools.GetNumString(Properties.Settings.Default.InterfaceGpibNiBoardId[interfaceNo - 1]);
                    port = Properties.Settings.Default.InterfaceGpibNiAddress[interfaceNo - 1];
                    eoi = bool.Parse(Properties.Settings.Default.InterfaceGpibNiEoi[interfaceNo - 1]);
                    dcl = bool.Parse(Properties.Settings.Default.InterfaceGpibNiDcl[interfaceNo - 1]);
                    // ドライバChk
                    if (!Communication.GPIB_NI.IsValid())
                    {
                        return ExportFunctionReturnCode.DriverNotInstalled;
                    }
                    majorPart = minorPart = 0;
                    if (!Communication.GPIB_NI.GetVersionNumber(ref majorPart, ref minorPart))
                    {
                        return ExportFunctionReturnCode.DriverVersionOutOfDate;
                    }
                    // Requires driver version 17.6 or newer: 17.5 and 16.9 are rejected, while
                    // 17.6 and 18.0 pass.
                    if (majorPart < 17 || (majorPart == 17 && minorPart < 6))
                    {
                        return ExportFunctionReturnCode.DriverVersionOutOfDate;
                    }
                    break;
                case INTERFACE_TYPE.GPIB_CONTEC:
                    // アドレス
                    port = Properties.Settings.Default.InterfaceGpibContecAddress[interfaceNo - 1];
                    eoi = bool.Parse(Properties.Settings.Default.InterfaceGpibContecEoi[interfaceNo - 1]);
                    dcl = bool.Parse(Properties.Settings.Default.InterfaceGpibContecDcl[interfaceNo - 1]);
                    // ドライバChk
                    if (Communication.GPIB_CONTEC_98PC.IsValid())
                    {
                        // GPIB-USB-SIインターフェースクラスO/B
                        Interface[interfaceNo - 1] = new Communication.GPIB_CONTEC_98PC();
                        // アドレス
                        address = Properties.Settings.Default.InterfaceGpibContecBoardId[interfaceNo - 1];
                    }
                    else if (Communication.GPIB_CONTEC_WDM.IsValid())
                    {
                        // GPIB-USBインターフェースクラスO/B
                        Interface[interfaceNo - 1] = new Communication.GPIB_CONTEC_WDM();
                        // ドライバ検索
                        var searchGpib = new Communication.GpibContecUtility();
                        // Driver info has to be gathered before SearchDriverNo can map the
                        // configured board id to a device id, which then becomes the address.
                        searchGpib.GetDriverInfo();
                        var boardId = int.Parse(Properties.Settings.Default.InterfaceGpibContecBoardId[interfaceNo - 1]);
                        if (searchGpib.SearchDriverNo(boardId, out string gpibDeviceId))
                        {
                            // アドレス配置
                            address = gpibDeviceId;
                        }
                        else
                        {
                            return ExportFunctionReturnCode.DriverNotInstalled;
                        }
                    }
                    else
                    {
                        // With neither driver found, this path has not written to the slot, so
                        // whatever object was there before stays.
                        return ExportFunctionReturnCode.DriverNotInstalled;
                    }
                    break;
                case INTERFACE_TYPE.VISA:
                    Interface[interfaceNo - 1] = new Communication.VISA();
                    // アドレス
                    address = Properties.Settings.Default.InterfaceVisaAddress[interfaceNo - 1];
                    // VISA carries the whole resource in the address, so the port is cleared.
                    port = "";
                    eom = bool.Parse(Properties.Settings.Default.InterfaceVisaEom[interfaceNo - 1]);
                    dcl = bool.Parse(Properties.Settings.Default.InterfaceVisaDcl[interfaceNo - 1]);
                    // ドライバChk
                    if (!Communication.VISA.IsValid())
                    {
                        return ExportFunctionReturnCode.DriverNotInstalled;
                    }
                    break;
                case INTERFACE_TYPE.VIRTUAL:
                    Interface[interfaceNo - 1] = new Communication.Virtual();
                    // リソース
                    virtualInterface = Ribbon.virtualInterfaceConfig.GetVirtualCommands(interfaceNo);
                    virtualScpi = bool.Parse(Properties.Settings.Default.InterfaceVirtualScpi[interfaceNo - 1]);
                    break;
                default:
                    // An unknown or unselected type clears the slot and reports
                    // InterfaceNotSelected without opening anything.
                    Interface[interfaceNo - 1] = null;
                    return ExportFunctionReturnCode.InterfaceNotSelected;
            }
            if (Interface[interfaceNo - 1] != null)
            {
                // Each connection type calls the OpenInterface overload that takes only the
                // parameters that type uses. Types without their own branch, such as LAN, fall
                // through to the four-argument form.
                if (type == (int)INTERFACE_TYPE.RS_USB)
                {
                    IsOpen[interfaceNo - 1] = Interface[interfaceNo - 1].OpenInterface(address, port, term, charset, dataBits, parity, stopBits, handshake, rts, dsr);
                }
                else if (type == (int)INTERFACE_TYPE.GPIB_NI || type == (int)INTERFACE_TYPE.GPIB_CONTEC)
                {
                    IsOpen[interfaceNo - 1] = Interface[interfaceNo - 1].OpenInterface(address, port, term, charset, eoi, dcl);
                }
                else if (type == (int)INTERFACE_TYPE.VISA)
                {
                    IsOpen[interfaceNo - 1] = Interface[interfaceNo - 1].OpenInterface(address, port, term, charset, eom, dcl);
                }
                else if (type == (int)INTERFACE_TYPE.VIRTUAL)
                {
                    IsOpen[interfaceNo - 1] = Interface[interfaceNo - 1].OpenInterface(virtualInterface, virtualScpi);
                }
                else
                {
                    IsOpen[interfaceNo - 1] = Interface[interfaceNo - 1].OpenInterface(address, port, term, charset);
                }
                if (IsOpen[interfaceNo - 1])
                {
                    // Stale data in the receive buffer is discarded right after a successful open,
                    // so the first receive sees only replies to new sends.
                    Interface[interfaceNo - 1].DiscardReceiveBuffer();
                }
                else
                {
                    // IsOpen stays false, so later close, send and receive calls on this slot
                    // return InterfaceClosed.
                    return ExportFunctionReturnCode.InterfaceOpenFailed;
                }
            }

            return ExportFunctionReturnCode.Success;
        }

        public Int32 InterfaceClose(Int32 interfaceNo)
        {
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }

            // Closing comes before the flag is cleared. The object remains in the slot and is
            // replaced on the next open.
            Interface[interfaceNo - 1].CloseInterface();
            IsOpen[interfaceNo - 1] = false;

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Text send: the range and open checks run first, then a false result from SendMsg becomes
        /// CommunicationFailed.
        /// </summary>
        public Int32 SendMessage(Int32 interfaceNo, string sendMessage)
        {
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }
            if (!Interface[interfaceNo - 1].SendMsg(sendMessage))
            {
                return ExportFunctionReturnCode.CommunicationFailed;
            }

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Byte-array send with the same checks. It calls the SendMsg overload that takes byte[].
        /// </summary>
        public Int32 SendBinary(Int32 interfaceNo, byte[] sendMessage)
        {
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }
            if (!Interface[interfaceNo - 1].SendMsg(sendMessage))
            {
                return ExportFunctionReturnCode.CommunicationFailed;
            }

            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// The timeout is in seconds. The NaN default means "use the ControlTimeout setting", which
        /// must parse as a number.
        /// </summary>
        public Int32 ReceiveMessage(Int32 interfaceNo, ref string receiveMessage, double timeout = double.NaN)
        {
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }

            if (double.IsNaN(timeout))
            {
                if (!StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlTimeout, out double tempTimeout, 1))
                {
                    return ExportFunctionReturnCode.TimeoutOutOfRange;
                }
                timeout = tempTimeout;
            }
            // The range is 1 to 9999 seconds whether the value comes from the caller or from the
            // setting. Then seconds become milliseconds, truncated: 2.5 gives 2500, and 1.0005
            // gives 1000.
            if ((timeout < 1) || (timeout > 9999))
            {
                return ExportFunctionReturnCode.TimeoutOutOfRange;
            }
            var timeoutMs = (Int64)(timeout * 1000);

            var receive = Interface[interfaceNo - 1].ReceiveMsg(timeoutMs);
            if (receive)
            {
                // The caller's string is assigned only on success. On failure it keeps whatever
                // value it had.
                receiveMessage = Interface[interfaceNo - 1].MsgBuf;
            }
            if (!receive)
            {
                return ExportFunctionReturnCode.CommunicationFailed;
            }
            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// The send and the read happen in one SendQueryMsg call, with the same timeout rules as
        /// ReceiveMessage.
        /// </summary>
        public Int32 SendReceiveMessage(Int32 interfaceNo, string sendMessage, ref string receiveMessage, double timeout = double.NaN)
        {
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }
            if (double.IsNaN(timeout))
            {
                if (!StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlTimeout, out double tempTimeout, 1))
                {
                    return ExportFunctionReturnCode.TimeoutOutOfRange;
                }
                timeout = tempTimeout;
            }
            if ((timeout < 1) || (timeout > 9999))
            {
                return ExportFunctionReturnCode.TimeoutOutOfRange;
            }
            var timeoutMs = (Int64)(timeout * 1000);

            // The SEND_AND_RECEIVE option asks the interface to send the query and then read the
            // reply into MsgBuf.
            var receive = Interface[interfaceNo - 1].SendQueryMsg(sendMessage, timeoutMs, Communication.Comm.SEND_OPTION.SEND_AND_RECEIVE);
            if (receive)
            {
                receiveMessage = Interface[interfaceNo - 1].MsgBuf;
            }
            if (!receive)
            {
                return ExportFunctionReturnCode.CommunicationFailed;
            }
            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// The BinaryData type check runs before the range and open checks, so a wrong type is
        /// reported even for an invalid slot.
        /// </summary>
        public Int32 SendReceiveIeeeBinary(Int32 interfaceNo, string sendMessage, ref object receiveMessage, double timeout = double.NaN)
        {
            if (receiveMessage.GetType() != typeof(BinaryData))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }
            if (double.IsNaN(timeout))
            {
                if (!StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlTimeout, out double tempTimeout, 1))
                {
                    return ExportFunctionReturnCode.TimeoutOutOfRange;
                }
                timeout = tempTimeout;
            }
            if ((timeout < 1) || (timeout > 9999))
            {
                return ExportFunctionReturnCode.TimeoutOutOfRange;
            }
            var timeoutMs = (Int64)(timeout * 1000);

            var ieeeBinary = new Binary.Ieee4882Binary();
            // The IEEE 488.2 binary receiver sends the query over the slot's interface and reads
            // the block back. The final 0 is passed as its length argument.
            var receive = ieeeBinary.Receive(Interface[interfaceNo - 1], sendMessage, timeoutMs, 0);
            if (receive)
            {
                var binaryData = (BinaryData)receiveMessage;
                // The caller's BinaryData object is changed in place: Length takes the received
                // count, and Data becomes a new array holding the first Length received bytes.
                binaryData.Length = ieeeBinary.GetReceiveLength;
                binaryData.Data = new byte[binaryData.Length];
                ieeeBinary.GetReceiveData.Select(s => s).Take(binaryData.Length).ToList().CopyTo(binaryData.Data);
            }
            if (!receive)
            {
                return ExportFunctionReturnCode.CommunicationFailed;
            }
            return ExportFunctionReturnCode.Success;
        }

        /// <summary>
        /// Unlike the IEEE variant, the expected byte count comes from the caller and is passed to
        /// SimpleBinary.Receive.
        /// </summary>
        public Int32 SendReceiveSimpleBinary(Int32 interfaceNo, string sendMessage, Int32 receiveLength, ref object receiveMessage, double timeout = double.NaN)
        {
            if (receiveMessage.GetType() != typeof(BinaryData))
            {
                return ExportFunctionReturnCode.ArgumentTypeDifferent;
            }
            if ((interfaceNo < 1) || (interfaceNo > Ribbon.InterfaceCount))
            {
                return ExportFunctionReturnCode.InterfaceNoOutOfRange;
            }
            if (!IsOpen[interfaceNo - 1])
            {
                return ExportFunctionReturnCode.InterfaceClosed;
            }
            if (double.IsNaN(timeout))
            {
                if (!StringExtensions.TryParse.StringToValue(Properties.Settings.Default.ControlTimeout, out double tempTimeout, 1))
                {
                    return ExportFunctionReturnCode.TimeoutOutOfRange;
                }
                timeout = tempTimeout;
            }
            if ((timeout < 1) || (timeout > 9999))
            {
                return ExportFunctionReturnCode.TimeoutOutOfRange;
            }
            var timeoutMs = (Int64)(timeout * 1000);

            var simpleBinary = new Binary.SimpleBinary();
            var receive = simpleBinary.Receive(Interface[interfaceNo - 1], sendMessage, timeoutMs, receiveLength);
            if (receive)
            {
                var binaryData = (BinaryData)receiveMessage;
                binaryData.Length = simpleBinary.GetReceiveLength;
                binaryData.Data = new byte[binaryData.Length];
                // Copies exactly Length bytes from the receiver's buffer into the freshly
                // allocated array.
                simpleBinary.GetReceiveData.Select(s => s).Take(binaryData.Length).ToList().CopyTo(binaryData.Data);
            }
            if (!receive)
            {
                return ExportFunctionReturnCode.CommunicationFailed;
            }
            return ExportFunctionReturnCode.Success;
        }

        public string[] GetComPortName()
        {
            // GetComportNames runs first on the same Comport instance, and the complete list is
            // then returned as an array.
            var comPort = new Communication.Comport();
            comPort.GetComportNames();
            return comPort.GetComportNamesAll().ToArray();
        }

        public string[] GetVisaAddress()
        {
            var addressList = new List<string>();
            var visa = new Communication.VISA();
            // The VISA resource pattern "?*" matches every resource, so all addresses VISA reports
            // are listed.
            visa.EnumVisaAddress(ref addressList, "?*");
            return addressList.ToArray();
        }

        public string[] GetContecDigitalIoDeviceName()
        {
            var devices = new List<string>();
            var dio = new Io.DioContecUtility();
            // When driver information cannot be read, an empty array is returned instead of an
            // error code.
            if (dio.GetDriverInfo())
            {
                devices = dio.GetDioContecDeviceNameList();
            }
            return devices.ToArray();
        }

        public string[] GetCameraDeviceName()
        {
            // Camera device names are listed through the UsbCamera helper.
            return UsbCamera.FindDevices();
        }

        public string GetVersion()
        {
            // Returns the version string from Tools.
            return Tools.GetVersionStr();
        }
    }
}
