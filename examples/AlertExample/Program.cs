// Example of the HardwareMonitor library: turns the alert settings of HardwareMonitor.ini into
// the alert setting list and prints it, then starts and stops the local relay.
using System;
using System.Collections.Generic;
using System.Text;
using HardwareMonitor;

namespace AlertExample
{
    class Program
    {
        static void Main(string[] args)
        {
            // The native GetDeviceName call fills this builder in place, and the name is then
            // handed to the settings lookup.
            StringBuilder deviceName = new StringBuilder();
            MonitorItem.GetDeviceName(deviceName);
            Console.WriteLine("Device: {0}", deviceName);

            ConfigFile.AlertSettings alertSettings = new ConfigFile.AlertSettings();
            // The struct is passed by ref so that the filled groups come back into this copy.
            Alert.GetAlertSettingsFromConfigFile(deviceName, ref alertSettings);

            // Every Prepare call appends to this one list, so the printed order follows the calls.
            // That order is CPU usage, CPU temperature and memory, then one disk entry per drive
            // and one network entry per physical adapter, and last the two mainboard entries.
            List<Alert.AlertSetting> alertSettingList = new List<Alert.AlertSetting>();
            Alert.PrepareCpuUsageAlertSetting(alertSettings.cpuAlertSettings, ref alertSettingList);
            Alert.PrepareCpuTemperatureAlertSetting(alertSettings.cpuAlertSettings, ref alertSettingList);
            Alert.PrepareMemoryUsageAlertSetting(alertSettings.memoryAlertSettings, ref alertSettingList);
            Alert.PrepareDiskUsageAlertSetting(alertSettings.diskAlertSettings, ref alertSettingList);
            Alert.PrepareNetworkAlertSetting(alertSettings.networkAlertSettings, ref alertSettingList);
            Alert.PrepareMainboardTemperatureAlertSetting(alertSettings.mainboardAlertSettings, ref alertSettingList);
            Alert.PrepareMainboardPowerAlertSetting(alertSettings.mainboardAlertSettings, ref alertSettingList);

            foreach (Alert.AlertSetting alertSetting in alertSettingList)
            {
                Alert.AlertItemSetting item = alertSetting.alertItemSetting;
                // {0,-28} pads the item name to 28 columns, and the run test relies on this when
                // it cuts the first 28 characters back off. The " | " separates the enable flags
                // from the thresholds.
                Console.WriteLine("{0,-28} alert {1} min {2} max {3} period {4} log {5} | min {6} max {7} period {8} | relay {9}",
                    alertSetting.itemName, item.enableAlert, item.enableMinAlert, item.enableMaxAlert, item.enablePeriodAlert, item.enableLog,
                    item.minThresholdValue, item.maxThresholdValue, item.periodThresholdValue, item.enableRelayOutput);
            }

            // As MainWindow.PerformAlertOutput does: 0 starts the alert, 1 stops it.
            Alert alert = new Alert();
            // LocalRelayOutput looks up this computer's device name on every call and sends the
            // given value to that device's relay.
            alert.alertOutput = new LocalRelayOutput();
            alert.PerformAlertOutput(0);
            alert.PerformAlertOutput(1);
        }
    }
}
