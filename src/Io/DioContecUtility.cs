/*
 * Scans the local-machine registry for device classes whose Class value is "Contec", ignoring
 * case, and collects the devices under them whose CategoryType is 3 and whose DeviceType is 1, 6
 * or 10. GetDriverInfo rebuilds the instance's list on every call, and GetDioContecDeviceNameList
 * only projects names from that list. Call GetDriverInfo first; until it has found entries, the
 * name list comes back empty.
 */
using Microsoft.Win32;
using System.Collections.Generic;

namespace Io
{
    public class DioContecUtility
    {
        /// <summary>
        /// Written only by GetDriverInfo and read by GetDioContecDeviceNameList; it is cleared at
        /// the start of each scan rather than appended to.
        /// </summary>
        private List<DioContecInfo> DioContecInfoList = new List<DioContecInfo>();

        public DioContecUtility()
        {
        }

        //
        // 摘要:
        //     取得 DIO 廠商資訊。
        //
        // 傳回:
        //     取得結果。true 成功。false 失敗。
        public bool GetDriverInfo()
        {
            // The trailing backslash lets a class subkey name be appended directly to form a full
            // path relative to the local-machine root.
            string classListKeyPath = "SYSTEM\\CurrentControlSet\\Control\\Class\\";
            bool retValue = false;
            try
            {
                DioContecInfoList.Clear();
                // The view follows the OS bitness, so a 32-bit process on 64-bit Windows reads the
                // 64-bit view instead of the redirected one.
                RegistryKey lmKey = System.Environment.Is64BitOperatingSystem ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64) : RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey classListKey = lmKey.OpenSubKey(classListKeyPath);
                if (classListKey != null)
                {
                    // Names are copied out before the list key is closed; each class is then
                    // reopened by its full path from lmKey.
                    string[] classNames = classListKey.GetSubKeyNames();
                    classListKey.Close();
                    classListKey.Dispose();
                    foreach (string className in classNames)
                    {
                        string classKeyPath = classListKeyPath + className;
                        RegistryKey classKey = lmKey.OpenSubKey(classKeyPath);
                        if (classKey == null)
                        {
                            continue;
                        }
                        // A missing Class value reads as the "" default, which never matches, so
                        // that class is passed over.
                        if (((string)classKey.GetValue("Class", "")).Equals("Contec", System.StringComparison.OrdinalIgnoreCase))
                        {
                            string[] deviceKeyNames = classKey.GetSubKeyNames();
                            foreach (string deviceKeyName in deviceKeyNames)
                            {
                                try
                                {
                                    string deviceKeyPath = classKeyPath + "\\" + deviceKeyName;
                                    RegistryKey deviceKey = lmKey.OpenSubKey(deviceKeyPath);
                                    if (deviceKey == null)
                                    {
                                        continue;
                                    }
                                    // These casts assume the values are stored as DWORD and string; a
                                    // value of another type throws, and the catch below skips this
                                    // device key only.
                                    int categoryType = (int)deviceKey.GetValue("CategoryType", 0);
                                    int deviceType = (int)deviceKey.GetValue("DeviceType", 0);
                                    string deviceName = (string)deviceKey.GetValue("DeviceName", "");
                                    deviceKey.Close();
                                    deviceKey.Dispose();
                                    // For example, CategoryType 3 with DeviceType 6 is added,
                                    // while CategoryType 3 with DeviceType 2 reaches default and
                                    // is skipped.
                                    if (categoryType == 3)
                                    {
                                        switch (deviceType)
                                        {
                                            case 1:
                                            case 6:
                                            case 10:
                                                break;
                                            default:
                                                // Inside a switch, continue moves on to the next
                                                // device key of the inner foreach, so the Add below
                                                // is never reached.
                                                continue;
                                        }
                                        DioContecInfoList.Add(new DioContecInfo(categoryType, deviceType, deviceName));
                                    }
                                }
                                catch
                                {
                                    // An unreadable device key, such as an access-denied one, is skipped.
                                }
                            }
                        }
                        classKey.Close();
                        classKey.Dispose();
                    }
                }
                if (lmKey != null)
                {
                    lmKey.Close();
                    lmKey.Dispose();
                }
                // Success means at least one device matched. If an exception ends the scan early,
                // the result stays false, but entries added before the failure remain in the list.
                if (DioContecInfoList.Count > 0)
                {
                    retValue = true;
                }
            }
            catch
            {
            }
            return retValue;
        }

        //
        // 摘要:
        //     取得 DIO 廠商裝置名稱列表。
        //
        // 傳回:
        //     DIO 廠商裝置名稱列表。
        public List<string> GetDioContecDeviceNameList()
        {
            // Builds a new list in the order the registry enumerated the keys, so changing it does
            // not touch the stored entries.
            return DioContecInfoList.ConvertAll((DioContecInfo x) => x.DeviceName);
        }

        //
        // 摘要:
        //     DIO 廠商裝置資訊。
        public struct DioContecInfo
        {
            public int CategoryType;
            public int DeviceType;
            public string DeviceName;

            /// <summary>
            /// Plain holder for the three registry values read per device, stored as read.
            /// </summary>
            public DioContecInfo(int categoryType, int deviceType, string deviceName)
            {
                CategoryType = categoryType;
                DeviceType = deviceType;
                DeviceName = deviceName;
            }
        }
    }
}
