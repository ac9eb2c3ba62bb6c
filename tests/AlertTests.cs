/*
 * Checks how the Prepare methods of Alert spread the packed relay, alert and threshold values of a
 * settings group over one list entry per item. Each test builds a group with a chosen bit or byte
 * pattern and runs the Prepare calls into a fresh list. It then compares the item names and the
 * per-entry values with the bit or byte that entry should take.
 */
using System.Collections.Generic;
using System.IO;
using HardwareMonitor;
using Xunit;

namespace HardwareMonitor.Tests
{
    public class AlertTests
    {
        [Fact]
        public void CpuAndMainboardRelayMasksUseBitZeroAndBitOne()
        {
            List<Alert.AlertSetting> list = new List<Alert.AlertSetting>();
            // 2 is binary 10, so CPU usage (bit 0) gets 0 and CPU temperature (bit 1) gets 1.
            // Mainboard 1 sets only bit 0, so its temperature entry gets 1 and its power entry
            // gets 0.
            ConfigFile.CpuAlertSettings cpu = new ConfigFile.CpuAlertSettings { enableRelayOutput = 2 };
            ConfigFile.MainboardAlertSettings mainboard = new ConfigFile.MainboardAlertSettings { enableRelayOutput = 1 };

            Alert.PrepareCpuUsageAlertSetting(cpu, ref list);
            Alert.PrepareCpuTemperatureAlertSetting(cpu, ref list);
            Alert.PrepareMainboardTemperatureAlertSetting(mainboard, ref list);
            Alert.PrepareMainboardPowerAlertSetting(mainboard, ref list);

            Assert.Equal(new[] { "CPU Usage", "CPU Temperature", "Mainboard Temperature Alert", "Mainboard Power Alert" }, list.ConvertAll(s => s.itemName));
            Assert.Equal(new[] { 0, 1, 1, 0 }, list.ConvertAll(s => s.alertItemSetting.enableRelayOutput));
        }

        [Fact]
        public void DiskEntriesTakeBitIAndByteIAndMemoryRelayIsCopiedUnmasked()
        {
            List<Alert.AlertSetting> list = new List<Alert.AlertSetting>();
            // Partition i takes bit i of each flag value and byte i of usageThresholdMax, counting
            // from the low end. 0xA is binary 1010, so the alert flags are 0,1,0,1. 0x5 is 0101,
            // so the relay flags are 1,0,1,0. The bytes from the low end are 0x50, 0x5A, 0x3C and
            // 0x46.
            ConfigFile.DiskAlertSettings disk = new ConfigFile.DiskAlertSettings { enableUsageAlert = 0xA, enableRelayOutput = 0x5, usageThresholdMax = 0x46_3C_5A_50 };

            Alert.PrepareDiskUsageAlertSetting(disk, ref list);
            // There is one entry per drive that DriveInfo.GetDrives reports, so the loop checks
            // only the first four entries, or fewer when there are fewer drives.
            Assert.Equal(DriveInfo.GetDrives().Length, list.Count);
            for (int i = 0; i < list.Count && i < 4; i++)
            {
                Assert.Equal(new[] { 0, 1, 0, 1 }[i], list[i].alertItemSetting.enableAlert);
                Assert.Equal(new[] { 1, 0, 1, 0 }[i], list[i].alertItemSetting.enableRelayOutput);
                Assert.Equal(new[] { 0x50, 0x5A, 0x3C, 0x46 }[i], list[i].alertItemSetting.maxThresholdValue);
            }

            list.Clear();
            // Unlike the CPU and mainboard groups, the memory relay value is copied unmasked, so 3
            // stays 3.
            Alert.PrepareMemoryUsageAlertSetting(new ConfigFile.MemoryAlertSettings { enableRelayOutput = 3 }, ref list);
            Assert.Equal(3, list[0].alertItemSetting.enableRelayOutput);
        }
    }
}
