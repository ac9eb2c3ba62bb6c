/*
 * Prints memory figures to the console from three sources: the Win32 GlobalMemoryStatusEx call for
 * total physical RAM, the "Memory" performance counter for available megabytes, and a status
 * struct filled through SharedMemory. Main calls these in turn.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;//Import this for the GetPerformanceCounter
using HardwareMonitor;

namespace GetMemoryStatus
{
    class Program
    {

        /// <summary>
        /// [In, Out] lets the native call write its results back into the buffer passed in.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);
        static void Main(string[] args)
        {
            GetTotalRamSize();
            //It will get you AvailableRam
            Console.WriteLine(GetAvailableRAM());
            //Get MemoryStatus From SharedMemory
            GetMemoryStatusFromSharedMemory();
        }

        public static void GetMemoryStatusFromSharedMemory()
        {
            HardwareMonitor.MonitorItem.MXMEMORYSTATUS memStatus = new HardwareMonitor.MonitorItem.MXMEMORYSTATUS();
            // Passing by ref lets SharedMemory fill memStatus in place before its fields are
            // printed.
            SharedMemory.GetMemoryStatusFromSharedMemory(ref memStatus);
            Console.WriteLine("Memory total usage{0}", memStatus.totalUsageInPercentage.ToString());
            Console.WriteLine("Memory total size{0}", memStatus.totalSizeInMegaBytes.ToString());
            Console.WriteLine("Memory available size{0}", memStatus.availableSizeInMegaBytes.ToString());
        }

        public static void GetTotalRamSize()
        {
            ulong totalRam = 0;
            totalRam = GetTotalRam();
            Console.WriteLine(totalRam.ToString());
        }

        public static string GetAvailableRAM()
        {
            PerformanceCounter ramCounter = new PerformanceCounter();

            ramCounter.CategoryName = "Memory";
            ramCounter.CounterName = "Available MBytes";
            // A single NextValue read is joined with "MB", so a reading of 2048 gives "2048MB".
            return ramCounter.NextValue()+"MB";
        }

        public static ulong GetTotalRam()
        {
            MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX();
            GlobalMemoryStatusEx(memStatus);
            // ullTotalPhys is in bytes, so 8 GiB of RAM prints as 8589934592, not in megabytes.
            return memStatus.ullTotalPhys;
        }

        public static ulong GetFreeRam()
        {
            MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX();
            GlobalMemoryStatusEx(memStatus);
            // ullAvailPhys is the physical memory currently available, also in bytes.
            return memStatus.ullAvailPhys;
        }
    }

    class ManagementObjectSearcher
    {
        public ManagementObjectSearcher()
        {
        }
    }
}
