using System.Collections.Generic;

namespace Io
{
    public partial class DIO_CONTEC
    {
        /// <summary>
        /// Names of the CONTEC DIO devices the driver has registered; empty when it has none.
        /// </summary>
        public static List<string> EnumDeviceName()
        {
            var utility = new DioContecUtility();
            return utility.GetDriverInfo() ? utility.GetDioContecDeviceNameList() : new List<string>();
        }
    }
}
