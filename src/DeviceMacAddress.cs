/*
 * Reads a hardware device identifier through a kernel I/O control call and turns it into a string
 * of two hex runs joined by a hyphen, cached for the life of the process. GetDeviceMacAddress
 * returns the cached string and runs CalcDeviceMacAddress only while the cache is still null. The
 * calculation writes the buffer size into the buffer, calls the kernel, and grows the buffer and
 * retries when the kernel reports it as too small. It then reads offset and size fields from the
 * buffer header to choose the two byte runs.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QuateRio.Mobile.Core
{
    public class DeviceMacAddress
    {
        static int METHOD_BUFFERED = 0;
        static int FILE_ANY_ACCESS = 0;
        static int FILE_DEVICE_HAL = 0x00000101;

        /// <summary>
        /// Packs the control code as device type in the upper 16 bits, access in bits 14–15,
        /// function 21 in bits 2–13 and method in the low bits: 0x101 &lt;&lt; 16 = 0x01010000,
        /// plus 21 &lt;&lt; 2 = 0x54, gives 0x01010054.
        /// </summary>
        static int IOCTL_HAL_GET_DEVICEID = ((FILE_DEVICE_HAL << 16) | (FILE_ANY_ACCESS << 14) | (21 << 2) | METHOD_BUFFERED);
        private const int ERROR_NOT_SUPPORTED = 50;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(
            int dwIoControlCode,
            IntPtr lpInBuf,
            int nInBufSize,
            byte[] lpOutBuf,
            int nOutBufSize,
            ref int lpBytesReturned);

        /// <summary>
        /// Stays null until a calculation succeeds; if CalcDeviceMacAddress throws, nothing is
        /// stored, so the next call tries again.
        /// </summary>
        private static string deviceMacAddress = null;

        public static string GetDeviceMacAddress()
        {
            if (deviceMacAddress == null)
            {
                deviceMacAddress = CalcDeviceMacAddress();
            }
            return deviceMacAddress;
        }

        private static string CalcDeviceMacAddress()
        {
            byte[] outputBuffer = new byte[20];
            int outputBufferSize;
            int bytesReturned;
            bool success = false;

            outputBufferSize = outputBuffer.Length;
            // The first four bytes carry the buffer size into the call; the starting 20 bytes hold
            // exactly the five header integers read below.
            BitConverter.GetBytes(outputBufferSize).CopyTo(outputBuffer, 0);
            bytesReturned = 0;
            while (!success)
            {
                if (KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, outputBuffer, outputBufferSize, ref bytesReturned))
                {
                    success = true;
                }
                else
                {
                    int error = Marshal.GetLastWin32Error();
                    switch (error)
                    {
                        case ERROR_NOT_SUPPORTED:
                            throw new NotSupportedException(
                                "IOCTL_HAL_GET_DEVICEID is not supported on this device",
                                new Win32Exception(error));
                        case ERROR_INSUFFICIENT_BUFFER:
                            // The code reads the first four bytes back as the size the call needs,
                            // allocates that much, writes the new size into the new buffer and
                            // loops to retry.
                            outputBufferSize = BitConverter.ToInt32(outputBuffer, 0);
                            outputBuffer = new byte[outputBufferSize];
                            BitConverter.GetBytes(outputBufferSize).CopyTo(outputBuffer, 0);
                            break;
                        default:
                            throw new Win32Exception(error, "Unexpected error");
                    }
                }
            }

            // The header integers at offsets 4, 8, 12 and 16 give the start and length of the two
            // byte runs inside this same buffer.
            int preOffset = BitConverter.ToInt32(outputBuffer, 0x04);
            int preSize = BitConverter.ToInt32(outputBuffer, 0x08);
            int postOffset = BitConverter.ToInt32(outputBuffer, 0x0C);
            int postSize = BitConverter.ToInt32(outputBuffer, 0x10);

            StringBuilder result = new StringBuilder();

            // Each byte becomes two uppercase hex digits, so bytes 0x0A, 0xFF give "0AFF".
            for (int i = preOffset; i < preOffset + preSize; i++)
            {
                result.Append(string.Format("{0:X2}", outputBuffer[i]));
            }

            result.Append("-");
            for (int i = postOffset; i < postOffset + postSize; i++)
            {
                result.Append(string.Format("{0:X2}", outputBuffer[i]));
            }

            return result.ToString();
        }
    }
}
