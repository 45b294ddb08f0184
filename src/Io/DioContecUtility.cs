using Microsoft.Win32;
using System.Collections.Generic;

namespace Io
{
    public class DioContecUtility
    {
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
            string str = "SYSTEM\\CurrentControlSet\\Control\\Class\\";
            bool flag = false;
            try
            {
                DioContecInfoList.Clear();
                RegistryKey registryKey = null;
                // On a 64-bit OS the 64-bit registry view is opened explicitly, so a 32-bit
                // process still sees the real device class keys instead of the redirected view.
                registryKey = ((!System.Environment.Is64BitOperatingSystem) ? RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32) : RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64));
                RegistryKey registryKey2 = registryKey.OpenSubKey(str);
                if (registryKey2 != null)
                {
                    string[] subKeyNames = registryKey2.GetSubKeyNames();
                    registryKey2.Close();
                    registryKey2.Dispose();
                    string[] array = subKeyNames;
                    foreach (string arg in array)
                    {
                        string text = str + arg;
                        RegistryKey registryKey3 = registryKey.OpenSubKey(text);
                        if (registryKey3 == null)
                        {
                            continue;
                        }
                        // Only class keys whose Class value is Contec, in any case, are scanned
                        // for devices.
                        if (((string)registryKey3.GetValue("Class", "")).Equals("Contec", System.StringComparison.OrdinalIgnoreCase))
                        {
                            string[] subKeyNames2 = registryKey3.GetSubKeyNames();
                            foreach (string text2 in subKeyNames2)
                            {
                                try
                                {
                                    string text3 = text + "\\" + text2;
                                    RegistryKey registryKey4 = registryKey.OpenSubKey(text3);
                                    if (registryKey4 == null)
                                    {
                                        continue;
                                    }
                                    // These casts assume the values are stored as DWORD and string; a
                                    // value of another type throws, and the catch below skips this
                                    // device key only.
                                    int categoryType = (int)registryKey4.GetValue("CategoryType", 0);
                                    int deviceType = (int)registryKey4.GetValue("DeviceType", 0);
                                    string deviceName = (string)registryKey4.GetValue("DeviceName", "");
                                    registryKey4.Close();
                                    registryKey4.Dispose();
                                    // A device is kept only when CategoryType is 3 and DeviceType is
                                    // 1, 6 or 10; the default branch's continue skips to the next
                                    // device key.
                                    if (categoryType == 3)
                                    {
                                        switch (deviceType)
                                        {
                                            default:
                                                if (deviceType != 10)
                                                {
                                                    continue;
                                                }
                                                break;
                                            case 1:
                                            case 6:
                                                break;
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
                        // The class key is closed here only on the normal path; an exception
                        // before this point leaves it to the garbage collector.
                        registryKey3.Close();
                        registryKey3.Dispose();
                    }
                }
                if (registryKey != null)
                {
                    registryKey.Close();
                    registryKey.Dispose();
                }
                if (DioContecInfoList.Count > 0)
                {
                    flag = true;
                }
            }
            catch
            {
            }
            return flag;
        }

        //
        // 摘要:
        //     取得 DIO 廠商裝置名稱列表。
        //
        // 傳回:
        //     DIO 廠商裝置名稱列表。
        public List<string> GetDioContecDeviceNameList()
        {
            // The names come from the last GetDriverInfo call, so the list is empty until that
            // call succeeds.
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

            public DioContecInfo(int categoryType, int deviceType, string deviceName)
            {
                CategoryType = categoryType;
                DeviceType = deviceType;
                DeviceName = deviceName;
            }
        }
    }
}
