/*
 * Declares the kernel32, advapi32 and msvcrt entry points that create, open, map and release named
 * file mappings, build a security descriptor from its string form and copy raw bytes. A mapping is
 * created or opened by name and then mapped to get a view address. The view is later unmapped and
 * the handle closed. A descriptor from ConvertStringSecurityDescriptorToSecurityDescriptor is
 * released with LocalFree.
 */
using System;
using System.Runtime.InteropServices;

namespace HardwareMonitor
{
    /// <summary>
    /// The Windows calls behind SharedMemory: named file mappings, the security descriptor that
    /// they are created with, and memcpy.
    /// </summary>
    public class Win32
    {
        /// <summary>
        /// Windows reads nLength as the size of this struct, and a zero lpSecurityDescriptor gives
        /// the mapping the default security.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }

        /// <summary>
        /// dwMaximumSizeHigh and dwMaximumSizeLow are the upper and lower 32 bits of the mapping's
        /// size, and lpName is the name that OpenFileMapping later uses to find the mapping.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr CreateFileMapping(uint hFile, ref SECURITY_ATTRIBUTES lpAttributes, int flProtect, int dwMaximumSizeHigh, int dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr OpenFileMapping(int dwDesiredAccess, bool bInheritHandle, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, int dwDesiredAccess, int dwFileOffsetHigh, int dwFileOffsetLow, int dwNumberOfBytesToMap);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool ConvertStringSecurityDescriptorToSecurityDescriptor(string StringSecurityDescriptor, uint StringSDRevision, out IntPtr SecurityDescriptor, IntPtr SecurityDescriptorSize);

        /// <summary>
        /// Cdecl is required because msvcrt exports memcpy with the caller-cleans convention. count
        /// is in bytes, and the two regions must not overlap.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr MemCopy(IntPtr dest, IntPtr src, uint count);
    }
}
