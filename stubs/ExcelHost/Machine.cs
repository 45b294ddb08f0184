// Part of the host stand-in: what the drivers' installers leave on a Windows machine, set up in the
// folder the host runs in: the driver files the add-in checks for, and the registry entries of a
// CONTEC GPIB board (GPIB000, driver number 1) and a CONTEC DIO board (DIO000).
using System.IO;
using Microsoft.Win32;

namespace ExcelHost
{
    public static class Machine
    {
        /// <summary>The driver files present by default; APIGPIB1.dll (CONTEC 98PC) is not, so CONTEC GPIB uses WDM.</summary>
        public static readonly string[] DriverFiles = { "ni4882.dll", "visaConfMgr.dll", "CGPIB.dll", "cdio.dll" };

        /// <summary>Sets the folder up once, as an installer does: a driver file removed later stays removed.</summary>
        public static void SetUp(string folder)
        {
            string installed = Path.Combine(folder, ".installed");
            if (File.Exists(installed)) return;
            File.WriteAllText(installed, "");
            string driver = Path.Combine(Path.GetDirectoryName(typeof(Machine).Assembly.Location), "ni4882.dll");
            foreach (string name in DriverFiles)
            {
                string target = Path.Combine(folder, name);
                if (!File.Exists(target)) File.Copy(driver, target);
            }

            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (RegistryKey key = machine.CreateSubKey(@"SOFTWARE\CONTEC\DeviceList\GPIB000"))
                {
                    key.SetValue("DriverType", 1, RegistryValueKind.DWord);
                    key.SetValue("Category", 4, RegistryValueKind.DWord);
                }
                using (RegistryKey key = machine.CreateSubKey(@"SOFTWARE\CONTEC\GPIB\WDM\GPIB000"))
                {
                    key.SetValue("ApiDriverNo", 1, RegistryValueKind.DWord);
                    key.SetValue("ObjectName", "GPIB000");
                }
                using (RegistryKey key = machine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{00000000-0000-0000-0000-00000000c0de}"))
                {
                    key.SetValue("Class", "Contec");
                }
                using (RegistryKey key = machine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{00000000-0000-0000-0000-00000000c0de}\0000"))
                {
                    key.SetValue("CategoryType", 3, RegistryValueKind.DWord);
                    key.SetValue("DeviceType", 1, RegistryValueKind.DWord);
                    key.SetValue("DeviceName", "DIO000");
                }
            }
        }
    }
}
