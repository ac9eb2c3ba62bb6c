/*
 * Defines the fixed-layout status records for the CPU, memory, disk, mainboard, network and serial
 * items, which are exchanged through named shared-memory segments. It also imports two calls from
 * HardwareMonitorApi.dll, one that fills in the device name and one that reports the number of
 * physical network adapters. The structs marshal their fields one after another, and every field
 * is an int, so each record takes four bytes per field; MXCPUSTATUS, for example, is 20 bytes. The
 * service publishes each disk partition and each network adapter in a segment of its own, not as
 * one disk or network record.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace HardwareMonitor
{
    /// <summary>
    /// The status records that the monitoring service publishes in shared memory, and the
    /// device's native calls that name the device and count its network adapters.
    /// </summary>
    public class MonitorItem
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct MXCPUSTATUS
        {
            public int temperature;
            public int coreVoltage;
            public int logicCount;
            public int averageUsageInPercentage;
            public int fanSpeed;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MXMEMORYSTATUS
        {
            public int totalUsageInPercentage;
            public int totalSizeInMegaBytes;
            public int availableSizeInMegaBytes;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MXPARTITIONSTATUS
        {
            public int totalUsageInPercentage;
            public int totalSizeInMegaBytes;
            public int availableSizeInMegaBytes;
        }

        /// <summary>
        /// The whole disk, and one entry for each of the 26 partitions (drive letters).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MXDISKSTATUS
        {
            public int totalUsageInPercentage;
            public int totalSizeInMegaBytes;
            public int availableSizeInMegaBytes;
            /// <summary>
            /// Indexed by partition number 0 to 25, matching the segments DiskStatus0 to
            /// DiskStatus25 that the service publishes.
            /// </summary>
            public MXPARTITIONSTATUS[] partitionStatus = new MXPARTITIONSTATUS[26];
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MXMAINBOARDSTATUS
        {
            public int powerIndicator;
            public int temperature;
            public int voltage;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MXNETWORKITEMSTATUS
        {
            public int connectionStatus;
            public int linkSpeed;
            public int networkUtilization;
        }

        /// <summary>
        /// One entry for each physical network adapter, at most 4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MXNETWORKSTATUS
        {
            /// <summary>
            /// Entry i matches segment NetworkStatus i, and the service publishes that segment only
            /// for i below the count from GetPhysicalNetworkAdapters.
            /// </summary>
            public MXNETWORKITEMSTATUS[] lanPortStatus = new MXNETWORKITEMSTATUS[4];
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MXSERIALSTATUS
        {
            public int eachPortInUse;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct MXMXSYSTEMINFOR
        {
            /// <summary>
            /// Marshalled inline as a 32-character Unicode buffer that includes the terminator, so
            /// a name longer than 31 characters is cut short.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string deviceName;
        }

        /*foreign function interface*/
        [DllImport("HardwareMonitorApi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool GetDeviceName(
            [In, Out]StringBuilder deviceName
        );

        /// <summary>
        /// Writes the adapter count through the ref parameter; the service uses that count to
        /// decide how many NetworkStatus segments it creates.
        /// </summary>
        [DllImport("HardwareMonitorApi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool GetPhysicalNetworkAdapters(
            ref int numberOfAdapters
        );
    }
}
