/*
 * Turns hardware alert settings into a flat list of per-item entries and drives a relay through a
 * native call. Settings arrive as a ConfigFile.AlertSettings value, either read from the config
 * file or filled with fixed values. Each Prepare method turns one group (CPU, memory, disk,
 * network or mainboard) into AlertSetting entries and appends them to the caller's list, unpacking
 * bit masks and byte-packed thresholds along the way. The disk and network groups add one entry
 * per drive or adapter, so the list's length depends on the machine. SendAlert passes a relay
 * value to HardwareMonitorApi.dll, and AbstractAlert forwards unsigned values to an optional
 * IAlertOutput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace HardwareMonitor
{
    /// <summary>
    /// Base class for alert sources that push a numeric output to an attached sink. The sink is
    /// optional and is set through alertOutput.
    /// </summary>
    public class AbstractAlert
    {
        private IAlertOutput m_AlertOutput;
        public IAlertOutput alertOutput
        {
            get { return m_AlertOutput; }
            set { m_AlertOutput = value; }
        }

        /// <summary>
        /// Forwards outputValue to the attached sink and does nothing when none is set, so callers
        /// need not check alertOutput before calling.
        /// </summary>
        public void PerformAlertOutput(uint outputValue)
        {
            if (alertOutput != null)
            {
                alertOutput.SetAlertOutput(outputValue);
            }
        }
    }

    public class Alert : AbstractAlert
    {
        /*alert setting used to save item's alert option*/
        public struct AlertItemSetting
        {
            public int enableAlert; //0-disable, 1-enable
            public int enableMinAlert;
            public int enableMaxAlert;
            public int enablePeriodAlert;
            /// <summary>
            /// For CPU, memory and mainboard temperature, the threshold fields are copied straight
            /// from the config. For disks, each one holds a single unpacked byte from 0 to 255.
            /// Items that set no threshold keep the 0 they got from new AlertSetting().
            /// </summary>
            public int minThresholdValue;
            public int maxThresholdValue;
            public int periodThresholdValue;
            public int enableLog;
            public int enableRelayOutput;
        }

        /// <summary>
        /// Marks which settings an item supports, apart from their values. Every Prepare method
        /// sets these to constants; for example, network entries offer only enableAlert and
        /// enableRelayOutput, so their min, max and period flags are 0.
        /// </summary>
        public struct AvailableAlertOption
        {
            public int enableAlert;
            public int enableMinAlert;
            public int enableMaxAlert;
            public int enablePeriodAlert;
            public int enableRelayOutput;
        }

        /// <summary>
        /// One list entry per monitored item. itemName repeats for each drive or adapter, so
        /// entries of the same kind differ only by their position in the list.
        /// </summary>
        public struct AlertSetting
        {
            public string itemName;
            public AvailableAlertOption availableAlertOption;
            public AlertItemSetting alertItemSetting;
        }

        /*foreign function interface*/
        [DllImport("HardwareMonitorApi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool SetRelayOutput(
            [In]StringBuilder deviceName,
            [In]int lpRelayOutput
        );

        /// <summary>
        /// Shared state that PrepareNetworkAlertSetting refreshes. In the other static methods, the
        /// deviceName parameter hides this field.
        /// </summary>
        public static StringBuilder deviceName;
        /// <summary>
        /// Profile reader and the settings it loads. PrepareNetworkAlertSetting reloads
        /// deviceProfileSetting on every call, so code that reads it sees the profile from the
        /// latest call.
        /// </summary>
        public static DeviceProfile deviceProfile = new DeviceProfile();
        public static DeviceProfile.DeviceProfileSettings deviceProfileSetting = new DeviceProfile.DeviceProfileSettings();

        /// <summary>
        /// Reads through a new ConfigFile on each call. alertSettings is passed on by ref, so the
        /// values land directly in the caller's variable.
        /// </summary>
        public static void GetAlertSettingsFromConfigFile(StringBuilder deviceName, ref ConfigFile.AlertSettings alertSettings)
        {
            ConfigFile configFile = new ConfigFile();
            configFile.ReadAlertSettingsFromConfigFile(ref alertSettings);
        }

        /// <summary>
        /// Assigns fixed values: usage and temperature thresholds of 0 to 100 with a period of 3,
        /// and the main alerts switched on. Only the listed fields are written; every other field,
        /// such as the log and relay flags, keeps whatever the caller passed in.
        /// </summary>
        public static void GetAlertSettingsFromSharedMemory(StringBuilder deviceName, ref ConfigFile.AlertSettings alertSettings)
        {
            alertSettings.cpuAlertSettings.usageThresholdMin = 0;
            alertSettings.cpuAlertSettings.usageThresholdMax = 100;
            alertSettings.cpuAlertSettings.usageThresholdPeriod = 3;
            alertSettings.cpuAlertSettings.enableUsageAlert = 1;

            alertSettings.memoryAlertSettings.usageThresholdMin = 0;
            alertSettings.memoryAlertSettings.usageThresholdMax = 100;
            alertSettings.memoryAlertSettings.usageThresholdPeriod = 3;
            alertSettings.memoryAlertSettings.enableUsageAlert = 1;

            alertSettings.diskAlertSettings.usageThresholdMin = 0;
            alertSettings.diskAlertSettings.usageThresholdMax = 100;
            alertSettings.diskAlertSettings.usageThresholdPeriod = 3;
            alertSettings.diskAlertSettings.enableUsageAlert = 1;

            alertSettings.mainboardAlertSettings.temperatureThresholdMin = 0;
            alertSettings.mainboardAlertSettings.temperatureThresholdMax = 100;
            alertSettings.mainboardAlertSettings.temperatureThresholdPeriod = 3;
            alertSettings.mainboardAlertSettings.enableTemperatureAlert = 1;
            alertSettings.mainboardAlertSettings.enablePowerIndicatorAlert = 1;

            alertSettings.networkAlertSettings.enableDisconnectAlert = 1;
        }
        
        /// <summary>
        /// Writes the given settings through a new ConfigFile instance on each call, so this class
        /// keeps no ConfigFile state between reads and writes.
        /// </summary>
        public static void SetAlertSettingsToConfigFile(StringBuilder deviceName, ConfigFile.AlertSettings alertSettings)
        {
            ConfigFile configFile = new ConfigFile();
            configFile.WriteAlertSettingsToConfigFile(alertSettings);
        }
        public static void SetAlertSettingsToSharedmemory(StringBuilder deviceName, ConfigFile.AlertSettings alertSettings)
        {
        }

        /// <summary>
        /// SendAlert returns the native call's result, so false tells that the relay was not set.
        /// </summary>
        public static bool SendAlert(StringBuilder deviceName, int relayOutput)
        {
            // The value is printed before the native call, so it reaches the console even when the
            // call returns false or throws.
            Console.WriteLine("SendAlert: relayOutput = {0}", relayOutput);
            // SetLastError = true on the import lets Marshal.GetLastWin32Error return the native
            // error code after a false result. CharSet.Unicode passes the StringBuilder as a wide
            // string.
            return SetRelayOutput(deviceName, relayOutput);
        }

        /// <summary>
        /// Builds the single CPU usage entry. The config's enableRelayOutput is a bit mask shared
        /// with CPU temperature, and bit 0 belongs to usage: a mask of 1 or 3 gives 1 here, and a
        /// mask of 2 gives 0.
        /// </summary>
        public static void PrepareCpuUsageAlertSetting(ConfigFile.CpuAlertSettings cpuAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            AlertSetting alertSetting = new AlertSetting();
            alertSetting.itemName = "CPU Usage";
            alertSetting.availableAlertOption.enableAlert = 1;
            alertSetting.availableAlertOption.enableMinAlert = 1;
            alertSetting.availableAlertOption.enableMaxAlert = 1;
            alertSetting.availableAlertOption.enablePeriodAlert = 1;
            alertSetting.availableAlertOption.enableRelayOutput = 1;
            alertSetting.alertItemSetting.enableAlert = cpuAlertSettings.enableUsageAlert;
            alertSetting.alertItemSetting.enableMinAlert = cpuAlertSettings.enableMinUsageAlert;
            alertSetting.alertItemSetting.enableMaxAlert = cpuAlertSettings.enableMaxUsageAlert;
            alertSetting.alertItemSetting.enablePeriodAlert = cpuAlertSettings.enablePeriodUsageAlert;
            alertSetting.alertItemSetting.enableRelayOutput = cpuAlertSettings.enableRelayOutput & 0x1;
            alertSetting.alertItemSetting.minThresholdValue = cpuAlertSettings.usageThresholdMin;
            alertSetting.alertItemSetting.maxThresholdValue = cpuAlertSettings.usageThresholdMax;
            alertSetting.alertItemSetting.periodThresholdValue = cpuAlertSettings.usageThresholdPeriod;
            alertSetting.alertItemSetting.enableLog = cpuAlertSettings.enableUsageLog;
            alertSettingList.Add(alertSetting);
        }

        public static void PrepareCpuTemperatureAlertSetting(ConfigFile.CpuAlertSettings cpuAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            AlertSetting alertSetting = new AlertSetting();
            alertSetting.itemName = "CPU Temperature";
            alertSetting.availableAlertOption.enableAlert = 1;
            alertSetting.availableAlertOption.enableMinAlert = 1;
            alertSetting.availableAlertOption.enableMaxAlert = 1;
            alertSetting.availableAlertOption.enablePeriodAlert = 1;
            alertSetting.availableAlertOption.enableRelayOutput = 1;
            alertSetting.alertItemSetting.enableAlert = cpuAlertSettings.enableTemperatureAlert;
            alertSetting.alertItemSetting.enableMinAlert = cpuAlertSettings.enableMinTemperatureAlert;
            alertSetting.alertItemSetting.enableMaxAlert = cpuAlertSettings.enableMaxTemperatureAlert;
            alertSetting.alertItemSetting.enablePeriodAlert = cpuAlertSettings.enablePeriodTemperatureAlert;
            // Takes bit 1 of the shared relay mask. With enableRelayOutput = 2, (2 & 0x2) >> 1 =
            // 1. A mask of 1 gives 0 here, even though CPU usage gets 1 from it.
            alertSetting.alertItemSetting.enableRelayOutput = (cpuAlertSettings.enableRelayOutput & 0x2) >> 1;
            alertSetting.alertItemSetting.minThresholdValue = cpuAlertSettings.temperatureThresholdMin;
            alertSetting.alertItemSetting.maxThresholdValue = cpuAlertSettings.temperatureThresholdMax;
            alertSetting.alertItemSetting.periodThresholdValue = cpuAlertSettings.temperatureThresholdPeriod;
            alertSetting.alertItemSetting.enableLog = cpuAlertSettings.enableTemperatureLog;
            alertSettingList.Add(alertSetting);
        }

        public static void PrepareMemoryUsageAlertSetting(ConfigFile.MemoryAlertSettings memoryAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            AlertSetting alertSetting = new AlertSetting();
            alertSetting.itemName = "Memory Usage";
            alertSetting.availableAlertOption.enableAlert = 1;
            alertSetting.availableAlertOption.enableMinAlert = 1;
            alertSetting.availableAlertOption.enableMaxAlert = 1;
            alertSetting.availableAlertOption.enablePeriodAlert = 1;
            alertSetting.availableAlertOption.enableRelayOutput = 1;
            alertSetting.alertItemSetting.enableAlert = memoryAlertSettings.enableUsageAlert;
            alertSetting.alertItemSetting.enableMinAlert = memoryAlertSettings.enableMinUsageAlert;
            alertSetting.alertItemSetting.enableMaxAlert = memoryAlertSettings.enableMaxUsageAlert;
            alertSetting.alertItemSetting.enablePeriodAlert = memoryAlertSettings.enablePeriodUsageAlert;
            // Unlike the CPU entries, the memory relay flag is copied whole, with no mask applied.
            alertSetting.alertItemSetting.enableRelayOutput = memoryAlertSettings.enableRelayOutput;
            alertSetting.alertItemSetting.minThresholdValue = memoryAlertSettings.usageThresholdMin;
            alertSetting.alertItemSetting.maxThresholdValue = memoryAlertSettings.usageThresholdMax;
            alertSetting.alertItemSetting.periodThresholdValue = memoryAlertSettings.usageThresholdPeriod;
            alertSetting.alertItemSetting.enableLog = memoryAlertSettings.enableUsageLog;
            alertSettingList.Add(alertSetting);
        }

        /// <summary>
        /// Adds one Disk Usage entry per drive that DriveInfo.GetDrives reports, in the order it
        /// returns them. The list grows with the drive count, and an empty drive array adds
        /// nothing.
        /// </summary>
        public static void PrepareDiskUsageAlertSetting(ConfigFile.DiskAlertSettings diskAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            int count = 2;
            int i = 0;
            
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            count = allDrives.Count();
            
            for (i = 0; i < count; i++)
            {
                AlertSetting alertSetting = new AlertSetting();
                alertSetting.itemName = "Disk Usage";
                alertSetting.availableAlertOption.enableAlert = 1;
                alertSetting.availableAlertOption.enableMinAlert = 1;
                alertSetting.availableAlertOption.enableMaxAlert = 1;
                alertSetting.availableAlertOption.enablePeriodAlert = 1;
                alertSetting.availableAlertOption.enableRelayOutput = 1;
                // Each flag field is a mask with one bit per drive, and drive i reads bit i. For
                // example, enableUsageAlert = 5 (binary 101) turns the alert on for drives 0 and 2
                // and off for drive 1.
                alertSetting.alertItemSetting.enableAlert = (diskAlertSettings.enableUsageAlert >> i) & 0x1;
                alertSetting.alertItemSetting.enableMinAlert = (diskAlertSettings.enableMinUsageAlert >> i) & 0x1;
                alertSetting.alertItemSetting.enableMaxAlert = (diskAlertSettings.enableMaxUsageAlert >> i) & 0x1;
                alertSetting.alertItemSetting.enablePeriodAlert = (diskAlertSettings.enablePeriodUsageAlert >> i) & 0x1;
                alertSetting.alertItemSetting.enableRelayOutput = (diskAlertSettings.enableRelayOutput >> i) & 0x1;
                // Each disk owns one byte of the packed threshold ints, so drive i reads bits
                // 8*i..8*i+7 and gets a value in 0..255. For example, with usageThresholdMax =
                // 0x5A50, drive 0 gets 0x50 = 80 and drive 1 gets 0x5A = 90. An int holds only
                // four bytes, so a fifth drive and those after it have no byte and get 0.
                alertSetting.alertItemSetting.minThresholdValue = i < 4 ? (diskAlertSettings.usageThresholdMin >> (8 * i)) & 0xFF : 0;
                alertSetting.alertItemSetting.maxThresholdValue = i < 4 ? (diskAlertSettings.usageThresholdMax >> (8 * i)) & 0xFF : 0;
                alertSetting.alertItemSetting.periodThresholdValue = i < 4 ? (diskAlertSettings.usageThresholdPeriod >> (8 * i)) & 0xFF : 0;
                // The log flag follows the same per-drive bit layout as the enable flags above,
                // not the byte layout of the thresholds.
                alertSetting.alertItemSetting.enableLog = (diskAlertSettings.enableUsageLog >> i) & 0x1;
                alertSettingList.Add(alertSetting);
            }
        }

        /// <summary>
        /// Adds one Network Connection entry per physical adapter. count starts at 4 and is passed
        /// to MonitorItem.GetPhysicalNetworkAdapters by ref, so the loop runs for whatever value
        /// that call leaves in it.
        /// </summary>
        public static void PrepareNetworkAlertSetting(ConfigFile.NetworkAlertSettings networkAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            int count = 4;  //support at most 4 physical network adapters
            int i = 0;

            //first get device name
            deviceName = new StringBuilder();
            // A fresh StringBuilder goes to MonitorItem.GetDeviceName, and its text then serves as
            // the key for loading the device profile into the shared deviceProfileSetting. These
            // steps refresh the static fields before the adapters are counted.
            MonitorItem.GetDeviceName(deviceName);

            deviceProfile.ReadDeviceProfile(deviceName.ToString(), ref deviceProfileSetting);
            MonitorItem.GetPhysicalNetworkAdapters(ref count);

            for (i = 0; i < count; i++)
            {
                AlertSetting alertSetting = new AlertSetting();
                alertSetting.itemName = "Network Connection";
                alertSetting.availableAlertOption.enableAlert = 1;
                alertSetting.availableAlertOption.enableMinAlert = 0;
                alertSetting.availableAlertOption.enableMaxAlert = 0;
                alertSetting.availableAlertOption.enablePeriodAlert = 0;
                alertSetting.availableAlertOption.enableRelayOutput = 1;
                // Adapter i reads bit i of each mask, so enableDisconnectAlert = 3 turns the alert
                // on for adapters 0 and 1. No thresholds are assigned and they stay 0, matching
                // the options marked unavailable above.
                alertSetting.alertItemSetting.enableAlert = (networkAlertSettings.enableDisconnectAlert >> i) & 0x1;
                alertSetting.alertItemSetting.enableLog = (networkAlertSettings.enableDisconnectLog >> i) & 0x1;
                alertSetting.alertItemSetting.enableRelayOutput = (networkAlertSettings.enableRelayOutput >> i) & 0x1;
                alertSettingList.Add(alertSetting);
            }
        }

        /// <summary>
        /// Mainboard temperature uses bit 0 of the mainboard relay mask. It shares that mask with
        /// the power entry, which uses bit 1.
        /// </summary>
        public static void PrepareMainboardTemperatureAlertSetting(ConfigFile.MainboardAlertSettings mainboardAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            AlertSetting alertSetting = new AlertSetting();
            alertSetting.itemName = "Mainboard Temperature Alert";
            alertSetting.availableAlertOption.enableAlert = 1;
            alertSetting.availableAlertOption.enableMinAlert = 1;
            alertSetting.availableAlertOption.enableMaxAlert = 1;
            alertSetting.availableAlertOption.enablePeriodAlert = 1;
            alertSetting.availableAlertOption.enableRelayOutput = 1;
            alertSetting.alertItemSetting.enableAlert = mainboardAlertSettings.enableTemperatureAlert;
            alertSetting.alertItemSetting.enableMinAlert = mainboardAlertSettings.enableMinTemperatureAlert;
            alertSetting.alertItemSetting.enableMaxAlert = mainboardAlertSettings.enableMaxTemperatureAlert;
            alertSetting.alertItemSetting.enablePeriodAlert = mainboardAlertSettings.enablePeriodTemperatureAlert;
            alertSetting.alertItemSetting.enableRelayOutput = mainboardAlertSettings.enableRelayOutput & 0x1;
            alertSetting.alertItemSetting.minThresholdValue = mainboardAlertSettings.temperatureThresholdMin;
            alertSetting.alertItemSetting.maxThresholdValue = mainboardAlertSettings.temperatureThresholdMax;
            alertSetting.alertItemSetting.periodThresholdValue = mainboardAlertSettings.temperatureThresholdPeriod;
            alertSetting.alertItemSetting.enableLog = mainboardAlertSettings.enableTemperatureLog;
            alertSettingList.Add(alertSetting);
        }

        /// <summary>
        /// The power entry offers enable, period and relay, but no min or max. Only enableAlert,
        /// enableRelayOutput and enableLog are assigned, so every threshold, periodThresholdValue
        /// included, stays 0.
        /// </summary>
        public static void PrepareMainboardPowerAlertSetting(ConfigFile.MainboardAlertSettings mainboardAlertSettings, ref List<AlertSetting> alertSettingList)
        {
            AlertSetting alertSetting = new AlertSetting();
            alertSetting.itemName = "Mainboard Power Alert";
            alertSetting.availableAlertOption.enableAlert = 1;
            alertSetting.availableAlertOption.enableMinAlert = 0;
            alertSetting.availableAlertOption.enableMaxAlert = 0;
            alertSetting.availableAlertOption.enablePeriodAlert = 1;
            alertSetting.availableAlertOption.enableRelayOutput = 1;
            alertSetting.alertItemSetting.enableAlert = mainboardAlertSettings.enablePowerIndicatorAlert;
            // With enableRelayOutput = 3, both mainboard entries get relay 1. With 1, only the
            // temperature entry does, and with 2, only this power entry does.
            alertSetting.alertItemSetting.enableRelayOutput = (mainboardAlertSettings.enableRelayOutput & 0x2) >> 1;
            alertSetting.alertItemSetting.enableLog = mainboardAlertSettings.enablePowerLog;
            alertSettingList.Add(alertSetting);
        }

    }
}
