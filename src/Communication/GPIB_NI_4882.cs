using System.Runtime.InteropServices;

namespace Communication
{
	/// <summary>
	/// Thin managed wrapper over the NI-488.2 library (ni4882.dll). Every method returns the
	/// library's result unchanged; Ibsta and Ibcnt give the status word and byte count of the
	/// calling thread's last call (0x8000 ERR, 0x4000 TIMO, 0x2000 END, 0x0100 CMPL).
	/// </summary>
	static class GPIB_NI_4882
	{
		[DllImport("ni4882.dll")]
		public static extern int ibdev(int boardID, byte pad, int sad, int tmo, int eot, int eos);

		[DllImport("ni4882.dll")]
		public static extern int ibonl(int ud, int v);

		[DllImport("ni4882.dll")]
		public static extern int ibwrt(int ud, byte[] buf, int count);

		[DllImport("ni4882.dll")]
		public static extern int ibrd(int ud, [Out] byte[] buf, int count);

		[DllImport("ni4882.dll")]
		public static extern int ibclr(int ud);

		[DllImport("ni4882.dll")]
		public static extern int ibask(int ud, int option, out int value);

		[DllImport("ni4882.dll")]
		public static extern int ibconfig(int ud, int option, int value);

		[DllImport("ni4882.dll", EntryPoint = "ThreadIbsta")]
		public static extern int Ibsta();

		[DllImport("ni4882.dll", EntryPoint = "ThreadIbcnt")]
		public static extern int Ibcnt();

		/// <summary>
		/// addressList ends with -1 (NOADDR).
		/// </summary>
		[DllImport("ni4882.dll")]
		public static extern void EnableLocal(int boardID, short[] addressList);
	}
}
