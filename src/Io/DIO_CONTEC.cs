using System;
using System.IO;

namespace Io
{
    /// <summary>
    /// DIO CONTEC 介面
    /// </summary>
    public partial class DIO_CONTEC
    {
        /// <summary>
        /// DeviceId stays -1 until OpenDevice succeeds and is set back to -1 by CloseDevice, so I/O
        /// calls outside that span pass -1 to the driver.
        /// </summary>
        private CdioCs.Cdio dio = new CdioCs.Cdio();
        private short DeviceId = -1;

        /// <summary>
        /// 設備名稱
        /// </summary>
        public string DeviceName { get; set; } = "";

        public DIO_CONTEC()
        {

        }
        public DIO_CONTEC( string deviceName )
        {
            DeviceName = deviceName;
        }

        //
        // 摘要:
        //     開啟DIO設備。
        //
        // 傳回:
        //     請參考錯誤碼表。
        public int OpenDevice()
        {
            // A return value of 0 means success, and the driver writes the device id used by every
            // later call.
            return dio.Init(DeviceName, out DeviceId);
        }
        //
        // 摘要:
        //     關閉DIO設備。
        //
        // 傳回:
        //     請參考錯誤碼表。
        public int CloseDevice()
        {
            // DeviceId is reset whatever Exit returns, so a failed close cannot be retried with
            // the old id.
            var ret = dio.Exit(DeviceId);
            DeviceId = -1;
            return ret;
        }
        //
        // 摘要:
        //     讀取 DI bit 的 OFF/ON 狀態。
        //
        // 引數:
        //   bitNumber:
        //         指定讀取輸入的 bit 號碼。
        //
        //   data:
        //     存入 DIO 讀出的資料。
        //
        // 傳回:
        //     不同於«批次讀取»的是不能使用超過 32 bit 的數值。讀取的結果使用 Boolean 代表 ON /
        //     OFF。收到 ON 時為 true，OFF 時則為 false。
        public int InputData( short bitNumber, ref bool data )
        {
            int ret = dio.InpBit(DeviceId, bitNumber, out byte readData);
            // data is changed only when the read returns 0, so after an error the caller's old
            // value stays.
            if (ret == 0)
            {
                data = Convert.ToBoolean(readData);
            }

            return ret;
        }
        //
        // 摘要:
        //     依據指定的連接埠號碼 (Number) 對 DI 的 Byte 讀取資料。
        //
        // 引數:
        //   portNumber:
        //     指定讀取輸入訊號的埠號。
        //
        //   data:
        //     存入 DIO 讀出的資料。
        //
        // 傳回:
        //     不同於«批次讀取»的是不能使用超過 32 位元的數值。
        public int InputData( short portNumber, ref byte data )
        {
            return dio.InpByte(DeviceId, portNumber, out data);
        }
        //
        // 摘要:
        //     針對 bit 設定 DO 訊號的輸出狀態。
        //
        // 引數:
        //   bitNumber:
        //     指定設置輸出資料的位元驅號。
        //
        //   data:
        //     指定輸出到 DIO 的資料。
        //
        // 傳回:
        //     輸出使用 Boolean 表示 ON/OFF
        public int OutputData( short bitNumber, bool data )
        {
            // true is sent as 1 and false as 0.
            byte outData = Convert.ToByte(data);
            return dio.OutBit(DeviceId, bitNumber, outData);
        }
        //
        // 摘要:
        //     * 針對 Byte 設定 DO 訊號的輸出狀態。
        //
        // 引數:
        //   portNumber:
        //     指定設置輸出資料的埠號。
        //
        //   data:
        //     指定輸出到 DIO 的資料。
        public int OutputData( short portNumber, byte data )
        {
            return dio.OutByte(DeviceId, portNumber, data);
        }
        //
        // 摘要:
        //     針對 bit 讀取 DO 訊號的輸出狀態。
        //
        // 引數:
        //   bitNumber:
        //     指定讀取想要取得設定值的位元號碼。
        //
        //   data:
        //     取得並存入 DIO 返回值的資料。
        //
        // 傳回:
        //     使用 boolean 表現 ON/OFF。收到 ON 時回傳 true，回到 OFF 時回傳 false。
        public int EchoBackData( short bitNumber, ref bool data )
        {
            // This reads back the output latch, not the input pins; data is changed only on
            // success.
            int ret = dio.EchoBackBit(DeviceId, bitNumber, out byte readData);
            if (ret == 0)
            {
                data = Convert.ToBoolean(readData);
            }

            return ret;
        }
        //
        // 摘要:
        //     針對 Byte 讀取 DO 訊號的輸出狀態。
        public int EchoBackData( short portNumber, ref byte data )
        {
            return dio.EchoBackByte(DeviceId, portNumber, out data);
        }
        /// <summary>
        /// 檢查有無相關檔案存在
        /// </summary>
        /// <returns></returns>
        public static bool IsValid()
        {
            // Only checks that the driver DLL is in the system folder, not that a device is
            // present or can be opened.
            return File.Exists(Path.Combine(Environment.SystemDirectory, "cdio.dll"));
        }
    }
}
