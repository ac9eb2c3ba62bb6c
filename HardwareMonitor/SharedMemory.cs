/*
 * Publishes monitor status structs into named Windows file mappings and reads them back under
 * fixed global names. A writer calls CreateSharedMemory once per mapping, then the
 * UpdateSharedMemory overload for its struct on each refresh, passing the handle it got back. At
 * the end it calls CloseSharedMemory, which also frees the security descriptor kept in the
 * caller's SECURITY_ATTRIBUTES. Each update and each static reader maps a view only for the length
 * of one call, so no view outlives a method. The disk and network readers open one mapping per
 * slot, named by a numeric suffix, and gather the results into one aggregate struct.
 */
using System;

using System.Runtime.InteropServices;

namespace HardwareMonitor {
    public class SharedMemory {
        /// <summary>
        /// Builds a security descriptor from the SDDL string, stores it in the caller's
        /// securityAttributes, and creates a mapping of bufSize bytes under fileName, returning its
        /// handle through hFile. The descriptor stays allocated and belongs to securityAttributes
        /// until CloseSharedMemory frees it, so the caller must keep that struct. bufSize must be
        /// at least the marshalled size of any struct later written, because each update maps a
        /// view of exactly that size.
        /// </summary>
        public void CreateSharedMemory(ref IntPtr hFile, string fileName, int bufSize, ref Win32.SECURITY_ATTRIBUTES securityAttributes) {
            IntPtr lpSecDes = IntPtr.Zero;

            // SYSTEM and administrators get full access, other signed-in users may only read (4, FILE_MAP_READ)
            Win32.ConvertStringSecurityDescriptorToSecurityDescriptor("D:(A;;GA;;;SY)(A;;GA;;;BA)(A;;GR;;;AU)", 1, out lpSecDes, IntPtr.Zero);

            // nLength must hold the unmanaged size of the struct; Marshal.SizeOf gives that size,
            // not the managed one.
            securityAttributes.nLength = Marshal.SizeOf(securityAttributes);
            // Child processes do not inherit the mapping handle.
            securityAttributes.bInheritHandle = false;
            securityAttributes.lpSecurityDescriptor = lpSecDes;

            hFile = Win32.CreateFileMapping(uint.MaxValue, ref securityAttributes, 4, 0, bufSize, fileName);
        }

        /// <summary>
        /// Writes one CPU snapshot: it maps a view exactly as large as the struct's marshalled
        /// size, marshals the struct into a temporary unmanaged buffer, and copies those bytes to
        /// the start of the view. It then unmaps the view and frees the buffer. The overloads below
        /// repeat these steps for their own struct types, each writing from offset 0 of the mapping
        /// it is given.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXCPUSTATUS cpuStatus) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int cpuStatusSize = Marshal.SizeOf(cpuStatus);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, cpuStatusSize);

            bytes = Marshal.AllocHGlobal(cpuStatusSize);
            // StructureToPtr lays the managed struct out in its native form, so the view gets the
            // same bytes that readers turn back into the struct with PtrToStructure.
            Marshal.StructureToPtr(cpuStatus, bytes, true);
            Win32.MemCopy(sharedMemory, bytes, (uint)cpuStatusSize);

            // Unmapping after each write leaves no view open between updates. The data stays in
            // the mapping for as long as any handle to it is open.
            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps as the CPU overload, for memory status.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXMEMORYSTATUS memoryStatus) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int memoryStatusSize = Marshal.SizeOf(memoryStatus);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, memoryStatusSize);

            bytes = Marshal.AllocHGlobal(memoryStatusSize);
            Marshal.StructureToPtr(memoryStatus, bytes, true);
            Win32.MemCopy(sharedMemory, bytes, (uint)memoryStatusSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps, for one partition; each partition goes to its own mapping, which
        /// GetDiskStatusFromSharedMemory opens by suffix 0 to 25.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXPARTITIONSTATUS partitionStatus) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int partitionStatusSize = Marshal.SizeOf(partitionStatus);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, partitionStatusSize);

            bytes = Marshal.AllocHGlobal(partitionStatusSize);
            Marshal.StructureToPtr(partitionStatus, bytes, false);
            Win32.MemCopy(sharedMemory, bytes, (uint)partitionStatusSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps, for mainboard status.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXMAINBOARDSTATUS mainboardStatus) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int mainboardStatusSize = Marshal.SizeOf(mainboardStatus);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, mainboardStatusSize);

            bytes = Marshal.AllocHGlobal(mainboardStatusSize);
            Marshal.StructureToPtr(mainboardStatus, bytes, true);
            Win32.MemCopy(sharedMemory, bytes, (uint)mainboardStatusSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps, for the system information struct.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXMXSYSTEMINFOR systemInfo) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int systemInforSize = Marshal.SizeOf(systemInfo);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, systemInforSize);

            bytes = Marshal.AllocHGlobal(systemInforSize);
            Marshal.StructureToPtr(systemInfo, bytes, true);
            Win32.MemCopy(sharedMemory, bytes, (uint)systemInforSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps, for one network adapter; GetNetworkStatusFromSharedMemory reads each adapter
        /// back by its numeric suffix.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXNETWORKITEMSTATUS lanPortStatus) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int lanPortStatusSize = Marshal.SizeOf(lanPortStatus);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, lanPortStatusSize);

            bytes = Marshal.AllocHGlobal(lanPortStatusSize);
            Marshal.StructureToPtr(lanPortStatus, bytes, true);
            Win32.MemCopy(sharedMemory, bytes, (uint)lanPortStatusSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps, for serial port status.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, MonitorItem.MXSERIALSTATUS serialStatus) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int serialStatusSize = Marshal.SizeOf(serialStatus);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, serialStatusSize);

            bytes = Marshal.AllocHGlobal(serialStatusSize);
            Marshal.StructureToPtr(serialStatus, bytes, true);
            Win32.MemCopy(sharedMemory, bytes, (uint)serialStatusSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }
        /// <summary>
        /// Same steps, for the alert setting struct.
        /// </summary>
        public void UpdateSharedMemory(IntPtr hFile, Alert.AlertSetting alertSetting) {
            IntPtr sharedMemory = IntPtr.Zero;
            IntPtr bytes = IntPtr.Zero;
            int alertSettingSize = Marshal.SizeOf(alertSetting);

            sharedMemory = Win32.MapViewOfFile(hFile, 31, 0, 0, alertSettingSize);

            bytes = Marshal.AllocHGlobal(alertSettingSize);
            Marshal.StructureToPtr(alertSetting, bytes, false);
            Win32.MemCopy(sharedMemory, bytes, (uint)alertSettingSize);

            Win32.UnmapViewOfFile(sharedMemory);

            if (bytes != IntPtr.Zero) {
                Marshal.FreeHGlobal(bytes);
            }
        }

        /// <summary>
        /// Frees the descriptor that CreateSharedMemory allocated and closes the mapping handle, so
        /// it needs the same securityAttributes that call filled. Once every handle to a mapping is
        /// closed, Windows discards its contents, and readers then find no mapping.
        /// </summary>
        public void CloseSharedMemory(IntPtr hFile, Win32.SECURITY_ATTRIBUTES securityAttributes) {
            if (securityAttributes.lpSecurityDescriptor != IntPtr.Zero) {
                Win32.LocalFree(securityAttributes.lpSecurityDescriptor);
            }
            Win32.CloseHandle(hFile);
        }
        /// <summary>
        /// Opens the mapping by its global name, maps a view the size of the struct and, if a view
        /// was obtained, marshals it into cpuStatus. If the mapping is missing or cannot be mapped,
        /// the view is null and cpuStatus keeps the value the caller passed in. The handle is
        /// closed before returning, so every call opens the mapping again.
        /// </summary>
        public static void GetCpuStatusFromSharedMemory(ref MonitorItem.MXCPUSTATUS cpuStatus) {
            IntPtr hFile = IntPtr.Zero;
            IntPtr sharedMemory = IntPtr.Zero;
            int cpuStatusSize = Marshal.SizeOf(cpuStatus);

            // The Global\ prefix puts the name in the namespace shared by all sessions, so a
            // process in another session can find the mapping.
            hFile = Win32.OpenFileMapping(4, false, @"Global\HardwareMonitorCpuStatus");
            sharedMemory = Win32.MapViewOfFile(hFile, 4, 0, 0, cpuStatusSize);

            if (sharedMemory != IntPtr.Zero) {
                cpuStatus = (MonitorItem.MXCPUSTATUS)Marshal.PtrToStructure(sharedMemory, typeof(MonitorItem.MXCPUSTATUS));
            }

            Win32.UnmapViewOfFile(sharedMemory);
            Win32.CloseHandle(hFile);
        }
        /// <summary>
        /// Same steps as the CPU reader, for memory status.
        /// </summary>
        public static void GetMemoryStatusFromSharedMemory(ref MonitorItem.MXMEMORYSTATUS memoryStatus) {
            IntPtr hFile = IntPtr.Zero;
            IntPtr sharedMemory = IntPtr.Zero;
            int memoryStatusSize = Marshal.SizeOf(memoryStatus);

            hFile = Win32.OpenFileMapping(4, false, @"Global\HardwareMonitorMemoryStatus");
            sharedMemory = Win32.MapViewOfFile(hFile, 4, 0, 0, memoryStatusSize);

            if (sharedMemory != IntPtr.Zero) {
                memoryStatus = (MonitorItem.MXMEMORYSTATUS)Marshal.PtrToStructure(sharedMemory, typeof(MonitorItem.MXMEMORYSTATUS));
            }

            Win32.UnmapViewOfFile(sharedMemory);
            Win32.CloseHandle(hFile);
        }
        /// <summary>
        /// Same steps as the CPU reader, for mainboard status.
        /// </summary>
        public static void GetMainboardStatusFromSharedmemory(ref MonitorItem.MXMAINBOARDSTATUS mainboardStatus) {
            IntPtr hFile = IntPtr.Zero;
            IntPtr sharedMemory = IntPtr.Zero;
            int mainboardStatusSize = Marshal.SizeOf(mainboardStatus);

            hFile = Win32.OpenFileMapping(4, false, @"Global\HardwareMonitorMainboardStatus");
            sharedMemory = Win32.MapViewOfFile(hFile, 4, 0, 0, mainboardStatusSize);

            if (sharedMemory != IntPtr.Zero) {
                mainboardStatus = (MonitorItem.MXMAINBOARDSTATUS)Marshal.PtrToStructure(sharedMemory, typeof(MonitorItem.MXMAINBOARDSTATUS));
            }

            Win32.UnmapViewOfFile(sharedMemory);
            Win32.CloseHandle(hFile);
        }
        /// <summary>
        /// Fills partitionStatus slots 0 to 25, one mapping per slot, and sums their sizes into the
        /// totals; partitionStatus must already hold at least 26 entries. A slot whose mapping is
        /// missing keeps the value it had before the call, and that value is still added to the
        /// totals.
        /// </summary>
        public static void GetDiskStatusFromSharedMemory(ref MonitorItem.MXDISKSTATUS diskStatus) {
            int numberOfDrives = 26;
            IntPtr[] hFile = new IntPtr[numberOfDrives];
            IntPtr[] sharedMemory = new IntPtr[numberOfDrives];
            // The view size comes from the first array entry, so the array must exist and must not
            // be empty.
            int partitionStatusSize = Marshal.SizeOf(diskStatus.partitionStatus[0]);

            // The totals are reset first because the loop adds into them.
            diskStatus.totalSizeInMegaBytes = 0;
            diskStatus.availableSizeInMegaBytes = 0;

            for (int driveIndex = 0; driveIndex < numberOfDrives; driveIndex++) {
                hFile[driveIndex] = Win32.OpenFileMapping(4, false, string.Format(@"Global\HardwareMonitorDiskStatus{0}", driveIndex));
                sharedMemory[driveIndex] = Win32.MapViewOfFile(hFile[driveIndex], 4, 0, 0, partitionStatusSize);

                if (sharedMemory[driveIndex] != IntPtr.Zero) {
                    diskStatus.partitionStatus[driveIndex] = (MonitorItem.MXPARTITIONSTATUS)Marshal.PtrToStructure(sharedMemory[driveIndex], typeof(MonitorItem.MXPARTITIONSTATUS));
                }
                diskStatus.totalSizeInMegaBytes += diskStatus.partitionStatus[driveIndex].totalSizeInMegaBytes;
                diskStatus.availableSizeInMegaBytes += diskStatus.partitionStatus[driveIndex].availableSizeInMegaBytes;

                Win32.UnmapViewOfFile(sharedMemory[driveIndex]);
                Win32.CloseHandle(hFile[driveIndex]);
            }
            // Usage is the used share of the summed size in whole percent, rounded down. For
            // example, 1000 MB total and 250 MB free give 750 * 100 / 1000 = 75. The difference is
            // widened to long before multiplying by 100, so the product of large sizes does not
            // overflow. A zero total yields 0 instead of a division by zero.
            diskStatus.totalUsageInPercentage = diskStatus.totalSizeInMegaBytes == 0 ? 0
                : (int)((long)(diskStatus.totalSizeInMegaBytes - diskStatus.availableSizeInMegaBytes) * 100 / diskStatus.totalSizeInMegaBytes);
        }
        /// <summary>
        /// Reads one MXNETWORKITEMSTATUS per physical adapter into lanPortStatus, taking the
        /// adapter count from MonitorItem.GetPhysicalNetworkAdapters at call time. lanPortStatus
        /// must already exist with room for that many entries. Slots whose mapping is missing, and
        /// slots past the count, keep their earlier values.
        /// </summary>
        public static void GetNetworkStatusFromSharedMemory(ref MonitorItem.MXNETWORKSTATUS networkStatus) {
            int numberOfAdapter = 0;
            IntPtr[] hFile;
            IntPtr[] sharedMemory;

            MonitorItem.GetPhysicalNetworkAdapters(ref numberOfAdapter);

            hFile = new IntPtr[numberOfAdapter];
            sharedMemory = new IntPtr[numberOfAdapter];
            int lanPortStatusSize = Marshal.SizeOf(networkStatus.lanPortStatus[0]);

            for (int adapterIndex = 0; adapterIndex < numberOfAdapter; adapterIndex++) {
                hFile[adapterIndex] = Win32.OpenFileMapping(4, false, string.Format(@"Global\HardwareMonitorNetworkStatus{0}", adapterIndex));
                sharedMemory[adapterIndex] = Win32.MapViewOfFile(hFile[adapterIndex], 4, 0, 0, lanPortStatusSize);

                if (sharedMemory[adapterIndex] != IntPtr.Zero) {
                    networkStatus.lanPortStatus[adapterIndex] = (MonitorItem.MXNETWORKITEMSTATUS)Marshal.PtrToStructure(sharedMemory[adapterIndex], typeof(MonitorItem.MXNETWORKITEMSTATUS));
                }

                Win32.UnmapViewOfFile(sharedMemory[adapterIndex]);
                Win32.CloseHandle(hFile[adapterIndex]);
            }
        }
        /// <summary>
        /// Same steps as the CPU reader, for serial port status.
        /// </summary>
        public static void GetSerialPortStatusFromSharedMemory(ref MonitorItem.MXSERIALSTATUS serialPortStatus) {
            IntPtr hFile = IntPtr.Zero;
            IntPtr sharedMemory = IntPtr.Zero;
            int serialPortStatusSize = Marshal.SizeOf(serialPortStatus);

            hFile = Win32.OpenFileMapping(4, false, @"Global\HardwareMonitorSerialStatus");
            sharedMemory = Win32.MapViewOfFile(hFile, 4, 0, 0, serialPortStatusSize);

            if (sharedMemory != IntPtr.Zero) {
                serialPortStatus = (MonitorItem.MXSERIALSTATUS)Marshal.PtrToStructure(sharedMemory, typeof(MonitorItem.MXSERIALSTATUS));
            }

            Win32.UnmapViewOfFile(sharedMemory);
            Win32.CloseHandle(hFile);
        }
    }
}
