/*
 * Reads device memory figures through two native calls into the Windows CE CoreDll.dll. It formats
 * the GlobalMemoryStatus values as a newline-separated text block with one labelled line per
 * field.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.IO;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Utility function for memory usage.  These are mainly 
	/// for debugging.
	/// </summary>
	public class Memory
	{
		/// <summary>
		/// The field order and the uint widths follow the native MEMORYSTATUS layout, because the
		/// struct is passed by reference and filled in place.
		/// </summary>
		private struct MEMORYSTATUS
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		};

		[System.Runtime.InteropServices.DllImport("CoreDll.dll")]
		private extern static void
			GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer);

		/// <summary>
		/// Writes the store page count, RAM page count and page size into its three ref parameters.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("CoreDll.dll")]
		private extern static int GetSystemMemoryDivision(
			ref uint lpdwStorePages,
			ref uint lpdwRamPages,
			ref uint lpdwPageSize);

		public static void ShowMemory()
		{
			// Produces the same report as the overload below, passing an empty message.
			ShowMemory("");
		}

		public static void ShowMemory(string message)
		{
			uint storePages = 0;
			uint ramPages = 0;
			uint pageSize = 0;

			GetSystemMemoryDivision(
				ref storePages, ref ramPages, ref pageSize);

			MEMORYSTATUS memoryStatus = new MEMORYSTATUS();
			GlobalMemoryStatus(ref memoryStatus);

			// Each line is a label, the value and "\n"; for example, a load value of 45 gives
			// "Memory Load: 45".
			StringBuilder sb = new StringBuilder();
			sb.Append("Memory Load: " +
								 memoryStatus.dwMemoryLoad.ToString() + "\n");
			sb.Append("Total Physical: " +
								 memoryStatus.dwTotalPhys.ToString() + "\n");
			sb.Append("Avail Physical: " +
								 memoryStatus.dwAvailPhys.ToString() + "\n");
			sb.Append("Total Page File: " +
								 memoryStatus.dwTotalPageFile.ToString() + "\n");
			sb.Append("Avail Page File: " +
								 memoryStatus.dwAvailPageFile.ToString() + "\n");
			sb.Append("Total Virtual: " +
								 memoryStatus.dwTotalVirtual.ToString() + "\n");
			sb.Append("Avail Virtual: " +
								 memoryStatus.dwAvailVirtual.ToString() + "\n");

			String memStr = sb.ToString();
		}


	}
}
