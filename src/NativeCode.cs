/*
 * Wraps three Win32 calls, GetWindowLong, SetWindowLong and GetSystemMetrics, choosing coredll on
 * Windows CE and user32 on other platforms. The platform is checked on every call. Because
 * P/Invoke binds an entry point at its first call, the library for the other platform is never
 * loaded. The public constants are standard Win32 values that callers pass as nIndex or combine
 * with window style bits.
 */
namespace QuateRio.Mobile.Core
{
	using System;
	using System.Runtime.InteropServices;

	internal static class NativeCode
	{
		public const int SM_CXVSCROLL = 2;
		public const int WS_VSCROLL = 0x00200000;
		public const int WS_HSCROLL = 0x00100000;
		/// <summary>
		/// Passed as nIndex to GetWindowLong and SetWindowLong, it selects the window's style
		/// value, which can then be tested against WS_VSCROLL or WS_HSCROLL.
		/// </summary>
		public const int GWL_STYLE = (-16);

		[DllImport("coredll.dll", EntryPoint="GetSystemMetrics")]
		private static extern int GetSystemMetricsMobile(int nIndex); //This is the 'overloaded' method that uses GetSystemMetrics

		[DllImport("user32.dll", EntryPoint="GetSystemMetrics")]
		private static extern int GetSystemMetricsDesktop(int nIndex); //This is the 'overloaded' method that uses GetSystemMetrics

		[DllImport("coredll", EntryPoint="GetWindowLong")]
		private static extern int GetWindowLongMobile(IntPtr hWnd, int nIndex);

		[DllImport("user32", EntryPoint="GetWindowLong")]
		private static extern int GetWindowLongDesktop(IntPtr hWnd, int nIndex);

		[DllImport("coredll.dll", EntryPoint="SetWindowLong")]
		private static extern int SetWindowLongMobile(IntPtr hWnd, int nIndex, int nNewLong);

		[DllImport("user32.dll", EntryPoint="SetWindowLong")]
		private static extern int SetWindowLongDesktop(IntPtr hWnd, int nIndex, int nNewLong);

		public static int GetWindowLong(IntPtr hWnd, int nIndex)
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return GetWindowLongMobile(hWnd, nIndex);
			}
			else
			{
				return GetWindowLongDesktop(hWnd, nIndex);
			}
		}

		public static int GetSystemMetrics(int nIndex)
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return GetSystemMetricsMobile(nIndex);
			}
			else
			{
				return GetSystemMetricsDesktop(nIndex);
			}

		}

		/// <summary>
		/// Returns the native function's result unchanged and does not read the last Win32 error.
		/// </summary>
		public static int SetWindowLong(IntPtr hWnd, int nIndex, int nNewLong)
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return SetWindowLongMobile(hWnd, nIndex, nNewLong);
			}
			else
			{
				return SetWindowLongDesktop(hWnd, nIndex, nNewLong);
			}
		}
	}
}
