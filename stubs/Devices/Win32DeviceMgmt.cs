// Stand-in for the SetupAPI COM-port list (Win32DeviceMgmt). The ports present are the serial links
// in the current folder whose names are COM ports (a socat pty pair's near end, such as COM3).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

public class Win32DeviceMgmt
{
    public struct DeviceInfo
    {
        public string name;
        public string decsription;
        public string bus_description;
        public string hardwareid;
    }

    public static List<DeviceInfo> GetAllCOMPorts()
    {
        return Directory.GetFileSystemEntries(".").Select(Path.GetFileName).Where(n => Regex.IsMatch(n, "^COM[1-9][0-9]{0,2}$"))
            .Select(n => new DeviceInfo { name = n, decsription = "Communications Port", bus_description = "Serial", hardwareid = "ACPI\\PNP0501" }).ToList();
    }
}
