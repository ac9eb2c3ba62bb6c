/*
 * Prints disk information to the console in three steps, run in order by Main. First it lists
 * every logical drive, then the size and free space of C:\ in whole gigabytes, then the disk
 * status read through HardwareMonitor's shared memory. The first two steps query DriveInfo
 * directly, and the last prints a structure filled by HardwareMonitor.
 */
using System;
using System.IO;
using System.Linq;
using HardwareMonitor;

namespace GetDiskStatus
{
    class Program
    {
        static void Main(string[] args)
        {
            GetDriveInfo();

            // Three integer divisions by 1024 truncate bytes to whole GB, so 255,999,999,999 bytes
            // prints 238. If the drive is not found, -1 divided this way also gives 0, so a
            // missing drive prints 0GB.
            Console.WriteLine("Total disk size: {0}GB", GetTotalSize("C:\\")/1024/1024/1024);
            Console.WriteLine("Total available size: {0}GB", GetTotalAvailableSpace("C:\\")/1024/1024/1024);

            GetDiskStatusFromSharedMemory();
        }

        public static void GetDriveInfo()
        {
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            // GetDrives()は、すべての論理ドライブ名文字列を含む配列を戻します。
            Console.WriteLine("allDrives.Count = {0}", allDrives.Count());

            foreach (DriveInfo d in allDrives)
            {
                Console.WriteLine("Drive {0}", d.Name);
                Console.WriteLine("  Drive type: {0}", d.DriveType);

                // DriveType プロパティが Fixed（ハード ドライブ）、または DriveType プロパティで
                // Network（ネットワーク ドライブ）を返す、IsReady プロパティ値が true の場合。
                if (d.IsReady == true)
                {
                    Console.WriteLine("  Volume label: {0}", d.VolumeLabel);
                    Console.WriteLine("  File system: {0}", d.DriveFormat);
                    Console.WriteLine(
                        "  Available space to current user:{0, 15} bytes", d.AvailableFreeSpace);
                    Console.WriteLine(
                        "  Total available space:          {0, 15} bytes", d.TotalFreeSpace);
                    Console.WriteLine(
                        "  Total size of drive:            {0, 15} bytes ", d.TotalSize);
                }
            }
        }

        public static void GetDiskStatusFromSharedMemory()
        {
            HardwareMonitor.MonitorItem.MXDISKSTATUS diskStatus = new MonitorItem.MXDISKSTATUS();
            // The structure is passed by ref and filled in place, so the fields printed below are
            // whatever the shared-memory read stored into it.
            HardwareMonitor.SharedMemory.GetDiskStatusFromSharedMemory(ref diskStatus);

            Console.WriteLine(diskStatus.totalUsageInPercentage.ToString());
            Console.WriteLine(diskStatus.totalSizeInMegaBytes.ToString());
            Console.WriteLine(diskStatus.availableSizeInMegaBytes.ToString());

            // Partition entries 0 to 2 are printed in index order, each as usage percent, then
            // total MB, then available MB, without labels.
            Console.WriteLine(diskStatus.partitionStatus[0].totalUsageInPercentage.ToString());
            Console.WriteLine(diskStatus.partitionStatus[0].totalSizeInMegaBytes.ToString());
            Console.WriteLine(diskStatus.partitionStatus[0].availableSizeInMegaBytes.ToString());

            Console.WriteLine(diskStatus.partitionStatus[1].totalUsageInPercentage.ToString());
            Console.WriteLine(diskStatus.partitionStatus[1].totalSizeInMegaBytes.ToString());
            Console.WriteLine(diskStatus.partitionStatus[1].availableSizeInMegaBytes.ToString());

            Console.WriteLine(diskStatus.partitionStatus[2].totalUsageInPercentage.ToString());
            Console.WriteLine(diskStatus.partitionStatus[2].totalSizeInMegaBytes.ToString());
            Console.WriteLine(diskStatus.partitionStatus[2].availableSizeInMegaBytes.ToString());
        }

        public static void GetDiskInfo()
        {
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            foreach(DriveInfo d in allDrives)
            {
                Console.WriteLine(d.Name);

                if (d.IsReady == true)
                {
                    Console.WriteLine(d.TotalSize);

                }
            }
        }

        /// <summary>
        /// Searches fresh drive data on each call and returns the total size in bytes, or -1 when
        /// no ready drive has this name.
        /// </summary>
        static long GetTotalSize(string driveName)
        {
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                // Name comparison is exact and case-sensitive, so the argument must match a form
                // like "C:\" including the trailing backslash.
                if (d.IsReady == true && d.Name == driveName)
                    return d.TotalSize;
            }
            return -1;
        }

        static long GetTotalAvailableSpace(string driveName)
        {
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                if (d.IsReady == true && d.Name == driveName)
                    return d.AvailableFreeSpace;
            }
            return -1;
        }
    }
}
