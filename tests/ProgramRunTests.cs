/*
 * Runs the example programs and the status publisher under mono as child processes and checks what
 * they print. It also reads published status and alert records directly from shared memory. A test
 * that needs status first runs HardwareMonitorService.exe with segment.field=value arguments, and
 * the segments it leaves behind are read by the program or reader that follows. Every run must
 * exit with 0, which the publisher returns only when each argument named a real field. Adapter
 * counts come from /sys/class/net, so the expected entries match the machine the tests run on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using HardwareMonitor;
using Xunit;

namespace HardwareMonitor.Tests
{
    /// <summary>
    /// Runs under "stubs/run dotnet test", so that the programs started here and this test host
    /// find the stand-ins of stubs/.
    /// </summary>
    public class ProgramRunTests
    {
        static Process Start(string program, string arguments)
        {
            // The program path is quoted so that a folder with spaces stays one argument, and the
            // remaining arguments are passed on as given.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // Fixes the device name that the child programs see, which the relay lines in the
            // AlertExample test expect.
            info.EnvironmentVariables["HARDWARE_MONITOR_DEVICE_NAME"] = "DA-820";
            return Process.Start(info);
        }

        static string[] Run(string program, string arguments = "")
        {
            using (Process process = Start(program, arguments))
            {
                // Reading all of standard output before WaitForExit keeps the child from blocking
                // on a full pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                // Splitting on newlines with empty entries removed drops the empty piece after the
                // final newline.
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Counts the interfaces under /sys/class/net that have a device link, which virtual ones
        /// such as loopback lack; the result is the number of network entries expected.
        /// </summary>
        static readonly int PhysicalAdapters = Directory.GetDirectories("/sys/class/net").Count(d => Directory.Exists(d + "/device"));

        static void Publish(string values)
        {
            Run("HardwareMonitorService.exe", values);
        }

        [Fact]
        public void GetCpuStatusPrintsThePublishedCpuStatus()
        {
            Publish("cpu.temperature=55 cpu.coreVoltage=12 cpu.logicCount=4 cpu.averageUsageInPercentage=37 cpu.fanSpeed=2400");
            using (Process process = Start("GetCpuStatus.exe", ""))
            {
                List<string> lines = new List<string>();
                string read;
                // GetCpuStatus keeps printing, so lines are read until the sixth line from the end
                // is the shared-memory header, meaning the header and its five values have
                // arrived. Reading also stops if the output ends, and the process is then killed.
                while ((lines.Count < 6 || lines[lines.Count - 6] != "Get CPU Usage from shared memory:") && (read = process.StandardOutput.ReadLine()) != null)
                    lines.Add(read);
                process.Kill();

                Assert.Contains(lines, line => line.StartsWith("cpu usage of core 0 = "));
                // The five values come in the field order of MXCPUSTATUS: temperature, core
                // voltage, logic count, average usage and fan speed.
                Assert.Equal(new[] { "55", "12", "4", "37", "2400" }, lines.Skip(lines.Count - 5));
            }
        }

        [Fact]
        public void GetDiskStatusPrintsTheWholeDiskFromThePartitionsAndPartitionsZeroToTwo()
        {
            // Only partitions 0, 1 and 5 get values, and every other partition stays 0.
            Publish("disk0.totalUsageInPercentage=75 disk0.totalSizeInMegaBytes=1000 disk0.availableSizeInMegaBytes=250 " +
                    "disk1.totalUsageInPercentage=10 disk1.totalSizeInMegaBytes=500 disk1.availableSizeInMegaBytes=450 " +
                    "disk5.totalSizeInMegaBytes=500 disk5.availableSizeInMegaBytes=100");

            string[] lines = Run("GetDiskStatus.exe");

            // The whole disk is summed from the partitions: size is 1000+500+500 = 2000 and
            // available space is 250+450+100 = 800. Usage is 60, which is (2000-800)*100/2000.
            // Partitions 0, 1 and 2 follow, and partition 2 was not given values, so it prints
            // zeros.
            Assert.Equal(new[] { "60", "2000", "800", "75", "1000", "250", "10", "500", "450", "0", "0", "0" }, lines.Skip(lines.Length - 12));
        }

        [Fact]
        public void GetMemoryStatusPrintsTotalRamAndThePublishedMemoryStatus()
        {
            // With the memory segment file removed, every segment value prints as 0. Skip(2)
            // leaves out the first two lines, which do not come from the segment.
            File.Delete(@"/dev/shm/Global\HardwareMonitorMemoryStatus");
            Assert.Equal(new[] { "Memory total usage0", "Memory total size0", "Memory available size0" }, Run("GetMemoryStatus.exe").Skip(2));

            Publish("memory.totalUsageInPercentage=40 memory.totalSizeInMegaBytes=8192 memory.availableSizeInMegaBytes=4915");
            // MemTotal is given in kB, and the first output line must equal that number times
            // 1024, the total physical memory in bytes.
            string memTotal = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));

            string[] lines = Run("GetMemoryStatus.exe");

            // Splitting on spaces and dropping the empty pieces leaves the label at index 0 and
            // the number at index 1.
            Assert.Equal((ulong.Parse(memTotal.Split(' ').Where(s => s.Length > 0).ElementAt(1)) * 1024).ToString(), lines[0]);
            Assert.Equal(new[] { "Memory total usage40", "Memory total size8192", "Memory available size4915" }, lines.Skip(2));
        }

        [Fact]
        public void AlertExamplePrintsAnEntryPerItemAndSetsTheLocalRelay()
        {
            int drives = DriveInfo.GetDrives().Length;

            string[] lines = Run("AlertExample.exe");

            // Each entry line is found by its " | " separator, and its name is taken from the
            // 28-column padded field.
            Assert.Equal(new[] { "CPU Usage", "CPU Temperature", "Memory Usage" }
                .Concat(Enumerable.Repeat("Disk Usage", drives)).Concat(Enumerable.Repeat("Network Connection", PhysicalAdapters))
                .Concat(new[] { "Mainboard Temperature Alert", "Mainboard Power Alert" }), lines.Where(l => l.Contains(" | ")).Select(l => l.Substring(0, 28).Trim()));
            Assert.Equal(new[] { "Relay of DA-820 set to 0", "Relay of DA-820 set to 1" }, lines.Where(l => l.StartsWith("Relay")));
        }

        [Fact]
        public void MainboardNetworkAndSerialStatusAreReadBackAsPublished()
        {
            // network0.networkUtilization is not given, so the expected record leaves it at 0.
            Publish("mainboard.powerIndicator=1 mainboard.temperature=41 mainboard.voltage=12 network0.connectionStatus=1 network0.linkSpeed=1000 serial.eachPortInUse=3");

            MonitorItem.MXMAINBOARDSTATUS mainboard = new MonitorItem.MXMAINBOARDSTATUS();
            SharedMemory.GetMainboardStatusFromSharedmemory(ref mainboard);
            MonitorItem.MXNETWORKSTATUS network = new MonitorItem.MXNETWORKSTATUS();
            SharedMemory.GetNetworkStatusFromSharedMemory(ref network);
            MonitorItem.MXSERIALSTATUS serial = new MonitorItem.MXSERIALSTATUS();
            SharedMemory.GetSerialPortStatusFromSharedMemory(ref serial);

            Assert.Equal(new MonitorItem.MXMAINBOARDSTATUS { powerIndicator = 1, temperature = 41, voltage = 12 }, mainboard);
            Assert.Equal(new MonitorItem.MXNETWORKITEMSTATUS { connectionStatus = 1, linkSpeed = 1000 }, network.lanPortStatus[0]);
            Assert.Equal(3, serial.eachPortInUse);
        }

        [Fact]
        public void ReadingTheStatusAgainAndAgainLeavesNoMappingOpen()
        {
            // An empty publish still creates every segment with all fields 0, so each reader below
            // finds its mapping.
            Publish("");
            // Counts this process's open file descriptors before the repeated reads.
            int open = Directory.GetFileSystemEntries("/proc/self/fd").Length;

            for (int i = 0; i < 10; i++)
            {
                MonitorItem.MXCPUSTATUS cpu = new MonitorItem.MXCPUSTATUS();
                SharedMemory.GetCpuStatusFromSharedMemory(ref cpu);
                MonitorItem.MXDISKSTATUS disk = new MonitorItem.MXDISKSTATUS();
                SharedMemory.GetDiskStatusFromSharedMemory(ref disk);
                MonitorItem.MXNETWORKSTATUS network = new MonitorItem.MXNETWORKSTATUS();
                SharedMemory.GetNetworkStatusFromSharedMemory(ref network);
            }

            // Thirty reads that each left a mapping open would raise the count far above the
            // margin of five, which allows for descriptors the runtime opens meanwhile.
            Assert.InRange(Directory.GetFileSystemEntries("/proc/self/fd").Length, 0, open + 5);
        }

        [Fact]
        public void AnAlertSettingIsReadBackAsPublished()
        {
            Alert.AlertSetting published = new Alert.AlertSetting { itemName = "CPU Usage" };
            published.alertItemSetting.maxThresholdValue = 90;
            SharedMemory sharedMemory = new SharedMemory();
            IntPtr hFile = IntPtr.Zero;
            Win32.SECURITY_ATTRIBUTES securityAttributes = new Win32.SECURITY_ATTRIBUTES();

            // The segment is sized to the marshalled AlertSetting, so the view mapped below covers
            // the whole record.
            sharedMemory.CreateSharedMemory(ref hFile, @"Global\HardwareMonitorTestAlertSetting", Marshal.SizeOf(published), ref securityAttributes);
            sharedMemory.UpdateSharedMemory(hFile, published);
            // Opens the segment by its name again, as a separate reader would, and maps a view of
            // the same size.
            IntPtr view = Win32.MapViewOfFile(Win32.OpenFileMapping(31, false, @"Global\HardwareMonitorTestAlertSetting"), 31, 0, 0, Marshal.SizeOf(published));

            Assert.Equal(published, (Alert.AlertSetting)Marshal.PtrToStructure(view, typeof(Alert.AlertSetting)));
            // The view is unmapped before CloseSharedMemory releases the segment.
            Win32.UnmapViewOfFile(view);
            sharedMemory.CloseSharedMemory(hFile, securityAttributes);
        }

        [Fact]
        public void NetworkAlertSettingHasOneEntryPerPhysicalAdapterWithBitI()
        {
            List<Alert.AlertSetting> list = new List<Alert.AlertSetting>();
            // Adapter i takes bit i of each value. So 0xA gives alert flags 0,1,0,1, 0x5 gives log
            // flags 1,0,1,0, and 0x3 gives relay flags 1,1,0,0 for adapters 0 to 3.
            ConfigFile.NetworkAlertSettings network = new ConfigFile.NetworkAlertSettings { enableDisconnectAlert = 0xA, enableDisconnectLog = 0x5, enableRelayOutput = 0x3 };

            Alert.PrepareNetworkAlertSetting(network, ref list);

            Assert.Equal(PhysicalAdapters, list.Count);
            for (int i = 0; i < list.Count && i < 4; i++)
            {
                Assert.Equal("Network Connection", list[i].itemName);
                Assert.Equal(new[] { 0, 1, 0, 1 }[i], list[i].alertItemSetting.enableAlert);
                Assert.Equal(new[] { 1, 0, 1, 0 }[i], list[i].alertItemSetting.enableLog);
                Assert.Equal(new[] { 1, 1, 0, 0 }[i], list[i].alertItemSetting.enableRelayOutput);
            }
        }
    }
}
