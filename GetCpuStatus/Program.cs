/*
 * Prints each core's CPU usage once through performance counters, then keeps reading and printing
 * CPU status through HardwareMonitor.SharedMemory in an endless loop. InitialiseCPUCounter fills
 * the static cpuCounterList, so it must run before GetCurrentCpuUsage reads that list.
 */
using HardwareMonitor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GetCpuStatus
{
    class Program
    {
        /// <summary>
        /// Sets how many per-core counters InitialiseCPUCounter creates, with instance names "0" up
        /// to "7".
        /// </summary>
        public static int NUMBER_OF_CPU_CORES = 8;
        public static List<PerformanceCounter> cpuCounterList;
        static void Main(string[] args)
        {
            cpuCounterList = new List<PerformanceCounter>();
            Console.WriteLine("CPU Count = {0}", Environment.ProcessorCount);

            Console.WriteLine("Get CPU Usage from performance counter:");
            InitialiseCPUCounter();
            GetCurrentCpuUsage();

            Console.WriteLine("Get CPU Usage from shared memory:");

            // Runs until the process is stopped, reading and printing five fields on each pass
            // without any pause.
            while (true)
            {
                GetCpuStatusFromSharedMemory();
            }
        }

        public static void GetCpuStatusFromSharedMemory()
        {
            // A new struct on each call, passed by ref so the HardwareMonitor call can fill it.
            MonitorItem.MXCPUSTATUS cpuStatus = new MonitorItem.MXCPUSTATUS();
            HardwareMonitor.SharedMemory.GetCpuStatusFromSharedMemory(ref cpuStatus);
            Console.WriteLine(cpuStatus.temperature.ToString());
            Console.WriteLine(cpuStatus.coreVoltage.ToString());
            Console.WriteLine(cpuStatus.logicCount.ToString());
            Console.WriteLine(cpuStatus.averageUsageInPercentage.ToString());
            Console.WriteLine(cpuStatus.fanSpeed.ToString());

        }
        public static void InitialiseCPUCounter()
        {
            int i = 0;
           
            for (i = 0; i < NUMBER_OF_CPU_CORES; ++i)
            {
                PerformanceCounter counter = new PerformanceCounter();
                counter.CategoryName = "Processor";
                counter.CounterName = "% Processor Time";
                // The instance name picks one logical processor within the "Processor" category.
                counter.InstanceName = i.ToString();

                cpuCounterList.Add(counter);
            }
        }

        public static void GetCurrentCpuUsage()
        {
            int i = 0;
            for (i = 0; i < cpuCounterList.Count; ++i)
            {
                Console.WriteLine("cpu usage of core {0} = {1}%", i, cpuCounterList[i].NextValue());
            }
        }

        public static void GetCpuUsageFromWMI()
        {

        }
        public static string getAvailableRAM()
        {
            PerformanceCounter ramCounter = new PerformanceCounter("Memory", "Available MBytes");

            // The float reading is joined to the unit suffix, giving a result such as "2048MB".
            return ramCounter.NextValue() + "MB";
        }
        
    }
}
