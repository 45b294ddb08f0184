/*
 * Scans the vendor's device list in the local-machine registry and keeps, for each GPIB adapter
 * found, its driver type, API driver number and object name. GetDriverInfo must run first, since
 * the list starts empty and is filled only there; each call clears and rebuilds it. The
 * SearchDriverNo overloads then look entries up by driver number and report whether one was found.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Communication
{
    public class GpibContecUtility
    {
        #region メンバ変数

        /// <summary>
        /// GPIB GpibContecデバイス情報のリスト
        /// </summary>
        private List<GpibContecInfo> GpibContecInfoList = new List<GpibContecInfo>();

        #endregion

        #region 構造体

        /// <summary>
        /// GpibContecデバイス情報
        /// </summary>
        public struct GpibContecInfo
        {
            /// <summary>
            /// ドライバの種類
            /// 0x01：GPIB-USB-HS
            /// 0x02：GPIB-USBTMC
            /// </summary>
            public int DriverType;

            /// <summary>
            /// ドライバ番号
            /// </summary>
            public int DriverNo;

            /// <summary>
            /// デバイス名
            /// </summary>
            public string DeviceName;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="driverType"></param>
            /// <param name="driverNo"></param>
            /// <param name="deviceName"></param>
            public GpibContecInfo(int driverType, int driverNo, string deviceName)
            {
                DriverType = driverType;
                DriverNo = driverNo;
                DeviceName = deviceName;
            }
        }
        #endregion
        #region メソッド


        public GpibContecUtility()
        {
        }

        /// <summary>
        /// CONTECドライバ情報取得
        /// </summary>
        /// <returns></returns>
        public bool GetDriverInfo()
        {
            // HKEY_LOCAL_MACHINE\SOFTWARE\CONTEC\DeviceList\
            string deviceListKeyPath = @"SOFTWARE\CONTEC\DeviceList\";
            string gpibWdmKeyPath = @"SOFTWARE\CONTEC\GPIB\WDM\";
            const int DRIVERTYPE_ENETGPIB = 0x01;		// GPIB-USB-HS
            const int DRIVERTYPE_USBTMC = 0x02;		// GPIB-USBTMC

            const int OTHERSCATEGORY = 0x04;			// Other
            bool retValue = false;
            try
            {
                // Clearing first keeps repeated calls from accumulating duplicate entries.
                GpibContecInfoList.Clear();

                RegistryKey lmKey = null;
                // The view follows the operating system's bitness, so a 32-bit process on 64-bit
                // Windows still reads the 64-bit keys.
                if (Environment.Is64BitOperatingSystem == true)
                {
                    lmKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    lmKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }

                // Each subkey name under DeviceList identifies a device, and the same name is
                // looked up under the GPIB\WDM key.
                RegistryKey rootKey = lmKey.OpenSubKey(deviceListKeyPath);
                if (rootKey != null)
                {
                    string[] rootSubKeys = rootKey.GetSubKeyNames();
                    rootKey.Close();
                    rootKey.Dispose();
                    foreach (string rootSubKey in rootSubKeys)
                    {
                        string deviceListItemKeyPath = deviceListKeyPath + rootSubKey;
                        RegistryKey deviceListItemKey = lmKey.OpenSubKey(deviceListItemKeyPath);
                        if (deviceListItemKey != null)
                        {
                            // The int casts expect DWORD values; a value of another type throws,
                            // and the outer catch makes the whole call return false.
                            int driverType = (int)deviceListItemKey.GetValue("DriverType", 0);	// ドライバの種類
                            int category = (int)deviceListItemKey.GetValue("Category", 0);	// デバイスの内容
                            deviceListItemKey.Close();
                            deviceListItemKey.Dispose();
                            // An entry is kept only with category 4, driver type 1 or 2 and an
                            // existing WDM subkey of the same name.
                            if (category == OTHERSCATEGORY)
                            {
                                if (driverType == DRIVERTYPE_ENETGPIB || driverType == DRIVERTYPE_USBTMC)
                                {
                                    string gpibWdmItemKeyPath = gpibWdmKeyPath + rootSubKey;
                                    RegistryKey gpibWdmItemKey = lmKey.OpenSubKey(gpibWdmItemKeyPath);
                                    if (gpibWdmItemKey != null)
                                    {
                                        // GPIBのドライバ番号を取得
                                        int apiDriverNo = (int)gpibWdmItemKey.GetValue("ApiDriverNo", 0);
                                        // A missing ApiDriverNo defaults to 0 and a missing
                                        // ObjectName to an empty string.
                                        string objectName = (string)gpibWdmItemKey.GetValue("ObjectName", "");
                                        gpibWdmItemKey.Close();
                                        gpibWdmItemKey.Dispose();
                                        GpibContecInfoList.Add(new GpibContecInfo(driverType, apiDriverNo, objectName));
                                    }
                                }
                            }
                        }
                    }
                }
                if (lmKey != null)
                {
                    lmKey.Close();
                    lmKey.Dispose();
                }
                // True only if at least one adapter was found; an exception returns false even
                // when some entries were already added.
                if (GpibContecInfoList.Count > 0)
                {
                    retValue = true;
                }
            }
            catch
            {
                // エラー発生時はfalseを返します。
            }
            return retValue;
        }


        /// <summary>
        /// ドライバ番号からデバイス名を取得する
        /// </summary>
        /// <param name="driverNo"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public bool SearchDriverNo(int driverNo, out string deviceName)
        {
            bool ret = false;
            // FindIndex returns the first match, so with duplicate driver numbers the earliest
            // registry entry wins.
            int index = GpibContecInfoList.FindIndex(x => x.DriverNo == driverNo);
            if (index >= 0)
            {
                deviceName = GpibContecInfoList[index].DeviceName;
                ret = true;
            }
            else
            {
                deviceName = "";
            }
            return ret;
        }
        /// <summary>
        /// ドライバ番号からドライバタイプとデバイス名を取得する
        /// </summary>
        /// <param name="driverNo"></param>
        /// <param name="driverType"></param>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public bool SearchDriverNo(int driverNo, out int driverType, out string deviceName)
        {
            bool ret = false;
            int index = GpibContecInfoList.FindIndex(x => x.DriverNo == driverNo);
            if (index >= 0)
            {
                driverType = GpibContecInfoList[index].DriverType;
                deviceName = GpibContecInfoList[index].DeviceName;
                ret = true;
            }
            else
            {
                // Not found gives type 0 and an empty name alongside false.
                driverType = 0;
                deviceName = "";
            }
            return ret;
        }

        /// <summary>
        /// ドライバ番号から情報を取得する
        /// </summary>
        /// <param name="driverNo"></param>
        /// <param name="gpibContecInfo"></param>
        /// <returns></returns>
        public bool SearchDriverNo(int driverNo, out GpibContecInfo gpibContecInfo)
        {
            // With no match the caller gets a default struct: DriverType and DriverNo 0 and
            // DeviceName null, unlike the empty name the other overloads return.
            gpibContecInfo = new GpibContecInfo();// GpibContecInfo型で空で初期化できないのでとりあえず作っとく

            bool ret = false;
            int index = GpibContecInfoList.FindIndex(x => x.DriverNo == driverNo);
            if (index >= 0)
            {
                gpibContecInfo = GpibContecInfoList[index];
                ret = true;
            }
            return ret;
        }
        #endregion
    }
}
