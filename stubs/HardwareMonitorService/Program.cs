// Stand-in for the device's monitoring service, which is not part of this kit: publishes once
// every status segment that SharedMemory's readers open, with the values given on the command
// line, and ends. Under the stand-ins of stubs/ the segments stay in /dev/shm after it ends.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using HardwareMonitor;

namespace HardwareMonitorService
{
    class Program
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static SharedMemory sharedMemory = new SharedMemory();

        /// <summary>
        /// Each argument is segment.field=value, for example cpu.temperature=55 or
        /// disk2.availableSizeInMegaBytes=300. A field that no argument names is 0.
        /// </summary>
        static int Main(string[] args)
        {
            int numberOfAdapter = 0;

            foreach (string arg in args)
            {
                string[] pair = arg.Split('=');
                values[pair[0]] = Convert.ToInt32(pair[1]);
            }
            MonitorItem.GetPhysicalNetworkAdapters(ref numberOfAdapter);

            sharedMemory.UpdateSharedMemory(Create<MonitorItem.MXCPUSTATUS>("CpuStatus"), Fill<MonitorItem.MXCPUSTATUS>("cpu"));
            sharedMemory.UpdateSharedMemory(Create<MonitorItem.MXMEMORYSTATUS>("MemoryStatus"), Fill<MonitorItem.MXMEMORYSTATUS>("memory"));
            sharedMemory.UpdateSharedMemory(Create<MonitorItem.MXMAINBOARDSTATUS>("MainboardStatus"), Fill<MonitorItem.MXMAINBOARDSTATUS>("mainboard"));
            for (int i = 0; i < 26; i++)
                sharedMemory.UpdateSharedMemory(Create<MonitorItem.MXPARTITIONSTATUS>("DiskStatus" + i), Fill<MonitorItem.MXPARTITIONSTATUS>("disk" + i));
            for (int i = 0; i < numberOfAdapter; i++)
                sharedMemory.UpdateSharedMemory(Create<MonitorItem.MXNETWORKITEMSTATUS>("NetworkStatus" + i), Fill<MonitorItem.MXNETWORKITEMSTATUS>("network" + i));
            sharedMemory.UpdateSharedMemory(Create<MonitorItem.MXSERIALSTATUS>("SerialStatus"), Fill<MonitorItem.MXSERIALSTATUS>("serial"));

            Console.WriteLine("Published cpu, memory, mainboard, disk0 to disk25, serial and {0} network adapter(s).", numberOfAdapter);
            foreach (string name in values.Keys)
                Console.WriteLine("No such field: {0}", name);
            return values.Count == 0 ? 0 : 1;
        }

        static IntPtr Create<T>(string name)
        {
            IntPtr hFile = IntPtr.Zero;
            Win32.SECURITY_ATTRIBUTES securityAttributes = new Win32.SECURITY_ATTRIBUTES();
            sharedMemory.CreateSharedMemory(ref hFile, @"Global\HardwareMonitor" + name, Marshal.SizeOf(typeof(T)), ref securityAttributes);
            return hFile;
        }

        static T Fill<T>(string segment)
        {
            object status = default(T);
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                string name = segment + "." + field.Name;
                if (values.ContainsKey(name))
                {
                    field.SetValue(status, values[name]);
                    values.Remove(name);
                }
            }
            return (T)status;
        }
    }
}
