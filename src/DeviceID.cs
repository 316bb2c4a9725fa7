/*
 * Uses the host name reported by DNS as the device identifier.
 */
using System.Net;

namespace QuateRio.Mobile.Core {
    public class DeviceID {

        public static string GetDeviceID() {
            return Dns.GetHostName();
        }
    }
}
