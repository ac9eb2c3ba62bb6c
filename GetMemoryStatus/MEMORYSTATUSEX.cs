/*
 * Declares the memory status record that the Windows GlobalMemoryStatusEx call fills, with its
 * fields laid out in order. The constructor stores the record's own marshalled size in dwLength,
 * which the call checks before it writes the rest.
 */
using System.Runtime.InteropServices;

namespace GetMemoryStatus
{
    /// <summary>
    /// The Win32 MEMORYSTATUSEX record that GlobalMemoryStatusEx fills; sizes are in bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class MEMORYSTATUSEX
    {
        public uint dwLength;
        public uint dwMemoryLoad;
        public ulong ullTotalPhys;
        public ulong ullAvailPhys;
        public ulong ullTotalPageFile;
        public ulong ullAvailPageFile;
        public ulong ullTotalVirtual;
        public ulong ullAvailVirtual;
        public ulong ullAvailExtendedVirtual;

        public MEMORYSTATUSEX()
        {
            this.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
        }
    }
}
