/*
 * Maps the monitor and alert options of a hardware monitor to keys in HardwareMonitor.ini and
 * holds them as plain int fields grouped into one struct per device. Each Read method builds its
 * own SetupIni, fetches one key at a time from a fixed section, and parses the text with
 * Convert.ToInt32 into a struct passed by ref, so values land directly in the caller's storage.
 * Each per-device Write method takes its struct by value and stores every field back with
 * int.ToString, using the same section and key names as the matching reader. The two aggregate
 * alert methods call the five per-device methods in order: CPU, memory, disk, mainboard, network.
 * A device's monitor items and alert items share one section; both CPU readers, for example, read
 * "CPU Items".
 */
using System;
using System.Runtime.InteropServices;

namespace HardwareMonitor
{
    /// <summary>
    /// Keeps no fields, so an instance carries no state between calls. Every reader and writer
    /// builds its own SetupIni. The methods share only the HardwareMonitor.ini file name and the
    /// section and key strings written out in each call.
    /// </summary>
    public class ConfigFile
    {
        //CPU Config 
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct CPUMonitorSettings
        {
            /// <summary>
            /// Filled from the EnableMonitorFunction key. The CPU, memory, disk, mainboard, network
            /// and serial sections all use that key name, so each of those structs gets its own
            /// copy read from its own section.
            /// </summary>
            public int enableMonitorFunction;
            public int cpuUsageInPercentage;
            /// <summary>
            /// Read from the key CPUUsageEachProcess, whose spelling differs from this field's
            /// name. A renamed key in the file must be matched in
            /// ReadCPUItemSettingsFromConfigFile, not here.
            /// </summary>
            public int cpuUsageOfEachProcess;
            /// <summary>
            /// Holds whatever integer the CPULogicCount key stores; nothing in this class checks it
            /// against anything.
            /// </summary>
            public int cpuLogicCount;
            /// <summary>
            /// Like the other items, cpuTemperature and cpuVoltage are plain ints taken straight
            /// from the file with no range check.
            /// </summary>
            public int cpuTemperature;
            public int cpuVoltage;
        }

        //Memory Config
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MemoryMonitorSettings
        {
            /// <summary>
            /// Each memory field comes from a key in "Memory Items" whose name is the field name
            /// with a capital first letter, for example MemoryUsageInPercentage.
            /// </summary>
            public int enableMonitorFunction;
            public int memoryUsageInPercentage;
            public int totalMemorySize;
            public int availableMemorySize;
            public int memoryVoltage;
        }
        //Disk Config
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DiskMonitorSettings
        {
            /// <summary>
            /// Laid out sequentially like the other monitor structs, with every field an int, so
            /// the layout is just the declared fields in order.
            /// </summary>
            public int enableMonitorFunction;
            public int partitionUsageInPercentage;
            public int totalPartitionSize;
            /// <summary>
            /// Read from the key AvailablePartition, not AvailablePartitionSize. The other disk
            /// fields use keys that match their names, so this one spelling is the odd case to keep
            /// in step with the INI file.
            /// </summary>
            public int availablePartitionSize;
        }
        //Mainboard Config
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MainboardMonitorSettings
        {
            public int enableMonitorFunction;
            /// <summary>
            /// Read from MainboardPowerIndicator in "Mainboard Items". It is kept apart from the
            /// power-indicator alert flag in MainboardAlertSettings, which has its own key.
            /// </summary>
            public int mainboardPowerIndicator;
            public int mainboardTemperature;
            public int mainboardVoltage;
        }
        //Network Config
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NetworkMonitorSettings
        {
            public int enableMonitorFunction;
            /// <summary>
            /// connectionStatus, linkSpeed and networkUtilization come from keys named
            /// ConnectionStatus, LinkSpeed and NetworkUtilization in "Network Items".
            /// </summary>
            public int connectionStatus;
            public int linkSpeed;
            public int networkUtilization;
        }
        //SerialPort Config
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SerialMonitorSettings
        {
            public int enableMonitorFunction;
            /// <summary>
            /// Read from EachPortInUse in the "SerialPort Items" section and held as one int for
            /// the whole section.
            /// </summary>
            public int eachPortInUse;
        }
        //Settings Config
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct CommonMonitorSettings
        {
            /// <summary>
            /// The only field read from the "User Settings" section rather than a device section.
            /// This class only parses the number and attaches no unit to it.
            /// </summary>
            public int scanInterval;
        }

        //Cpu Alert Config
        public struct CpuAlertSettings
        {
            /// <summary>
            /// The alert structs have no StructLayout attribute. In the methods below they are
            /// filled and written field by field by key name, so field order here does not affect
            /// the file.
            /// </summary>
            public int usageThresholdMin;
            /// <summary>
            /// Min, max and period thresholds are independent ints. Nothing enforces
            /// usageThresholdMin &lt;= usageThresholdMax, so a reversed pair in the file is kept as
            /// it is.
            /// </summary>
            public int usageThresholdMax;
            public int usageThresholdPeriod;
            public int enableUsageAlert;
            /// <summary>
            /// The general usage enable and the min, max and period enables are separate keys. The
            /// reader and writer treat each as its own int and never derive one from another.
            /// </summary>
            public int enableMinUsageAlert;
            public int enableMaxUsageAlert;
            public int enablePeriodUsageAlert;
            public int enableUsageLog;
            public int enableRelayOutput;     
            /// <summary>
            /// The temperature block mirrors the usage block above, with its own enables,
            /// thresholds and log flag, all kept in the same "CPU Items" section.
            /// </summary>
            public int enableTemperatureAlert;
            public int enableMinTemperatureAlert;
            public int enableMaxTemperatureAlert;
            public int enablePeriodTemperatureAlert;         
            public int temperatureThresholdMin;
            public int temperatureThresholdMax;
            public int temperatureThresholdPeriod;
            public int enableTemperatureLog;
        }
        //Memory Alert Config
        public struct MemoryAlertSettings
        {
            /// <summary>
            /// Memory has the same nine usage fields as the CPU usage block, stored under "Memory
            /// Items", and no temperature fields.
            /// </summary>
            public int usageThresholdMin;
            public int usageThresholdMax;
            public int usageThresholdPeriod;
            public int enableUsageAlert;
            public int enableMinUsageAlert;
            public int enableMaxUsageAlert;
            public int enablePeriodUsageAlert;
            public int enableUsageLog;
            public int enableRelayOutput;
        }
        //Disk Alert Config
        public struct DiskAlertSettings
        {
            /// <summary>
            /// This struct puts enableRelayOutput before enableUsageLog, unlike
            /// MemoryAlertSettings. That has no effect on the file, because each field is read and
            /// written by its key name.
            /// </summary>
            public int usageThresholdMin;
            public int usageThresholdMax;
            public int usageThresholdPeriod;
            public int enableUsageAlert;
            public int enableMinUsageAlert;
            public int enableMaxUsageAlert;
            public int enablePeriodUsageAlert;
            public int enableRelayOutput;
            public int enableUsageLog;
        }
        //Mainboard Alert Config
        public struct MainboardAlertSettings
        {           
            /// <summary>
            /// Mainboard alerts cover temperature and the power indicator. The power indicator has
            /// an alert flag and a log flag but no thresholds.
            /// </summary>
            public int temperatureThresholdMin;
            public int temperatureThresholdMax;
            public int temperatureThresholdPeriod;            
            public int enableTemperatureAlert;
            public int enablePowerIndicatorAlert;
            public int enableMinTemperatureAlert;
            public int enableMaxTemperatureAlert;
            public int enablePeriodTemperatureAlert;
            public int enableTemperatureLog;
            public int enablePowerLog;
            public int enableRelayOutput;
        }
        //Network Alert Config
        public struct NetworkAlertSettings
        {
            /// <summary>
            /// Stored under the key EnableAlert in "Network Items". The field name adds Disconnect
            /// but the key does not.
            /// </summary>
            public int enableDisconnectAlert;
            /// <summary>
            /// Stored under the key EnableLog.
            /// </summary>
            public int enableDisconnectLog;
            public int enableRelayOutput;
        }
        //All Alert Config
        public struct AlertSettings
        {
            /// <summary>
            /// Groups the five per-device alert structs so that one call reads or writes them all.
            /// Because this is a struct of structs, assigning it copies every nested value.
            /// </summary>
            public CpuAlertSettings cpuAlertSettings;
            public MemoryAlertSettings memoryAlertSettings;
            public DiskAlertSettings diskAlertSettings;
            public MainboardAlertSettings mainboardAlertSettings;
            public NetworkAlertSettings networkAlertSettings;
        }
        //All Config
        public struct HWMonitorSettings
        {
            /// <summary>
            /// Groups the seven monitor-item structs, one per Read*ItemSettingsFromConfigFile
            /// method. Each field is filled by passing it by ref to its reader, for example
            /// ReadCPUItemSettingsFromConfigFile(ref s.cpuMonitorSettings).
            /// </summary>
            public CPUMonitorSettings cpuMonitorSettings;
            public MemoryMonitorSettings memoryMonitorSettings;
            public DiskMonitorSettings diskMonitorSettings;
            public MainboardMonitorSettings mainboardMonitorSettings;
            public NetworkMonitorSettings networkMonitorSettings;
            public SerialMonitorSettings serialMonitorSettings;
            /// <summary>
            /// Filled from the "User Settings" section rather than a device section.
            /// </summary>
            public CommonMonitorSettings commonMonitorSettings;
        }

        //read Cpu Config From File
        public void ReadCPUItemSettingsFromConfigFile(ref CPUMonitorSettings cpuMonitorSettings)
        {
            // Reads six keys from "CPU Items", one IniReadValue call each, and parses each value
            // into the caller's struct through the ref. Convert.ToInt32 turns a null string into 0
            // and accepts surrounding whitespace, so " 85 " gives 85. Text such as "85.5" throws
            // FormatException, and "3000000000" throws OverflowException.
            String readResult;
            // A new SetupIni for each call. The readers share no instance, so each one reads the
            // file on its own regardless of call order.
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("CPU Items", "EnableMonitorFunction", "HardwareMonitor.ini");
            // If this or any later parse throws, the fields already assigned stay updated in the
            // caller's struct and the rest keep their earlier values, because the struct is
            // changed in place through the ref.
            cpuMonitorSettings.enableMonitorFunction = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "CPUUsageInPercentage", "HardwareMonitor.ini");
            cpuMonitorSettings.cpuUsageInPercentage = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "CPUUsageEachProcess", "HardwareMonitor.ini");
            cpuMonitorSettings.cpuUsageOfEachProcess = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "CPULogicCount", "HardwareMonitor.ini");
            cpuMonitorSettings.cpuLogicCount = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "CPUTemperature", "HardwareMonitor.ini");
            cpuMonitorSettings.cpuTemperature = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "CPUVoltage", "HardwareMonitor.ini");
            cpuMonitorSettings.cpuVoltage = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Same read-and-parse sequence as the CPU reader, over five keys of "Memory Items". The
        /// struct passed by ref is updated one field at a time.
        /// </summary>
        public void ReadMemoryItemSettingsFromConfigFile(ref MemoryMonitorSettings memoryMonitorSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("Memory Items", "EnableMonitorFunction", "HardwareMonitor.ini");
            memoryMonitorSettings.enableMonitorFunction = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "MemoryUsageInPercentage", "HardwareMonitor.ini");
            memoryMonitorSettings.memoryUsageInPercentage = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "TotalMemorySize", "HardwareMonitor.ini");
            // A value the file holds outside the int range throws OverflowException here and stops
            // the remaining reads.
            memoryMonitorSettings.totalMemorySize = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "AvailableMemorySize", "HardwareMonitor.ini");
            memoryMonitorSettings.availableMemorySize = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "MemoryVoltage", "HardwareMonitor.ini");
            memoryMonitorSettings.memoryVoltage = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads four keys of "Disk Items" in place. The last key's name does not match its field.
        /// </summary>
        public void ReadDiskItemSettingsFromConfigFile(ref DiskMonitorSettings diskMonitorSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("Disk Items", "EnableMonitorFunction", "HardwareMonitor.ini");
            diskMonitorSettings.enableMonitorFunction = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "PartitionUsageInPercentage", "HardwareMonitor.ini");
            diskMonitorSettings.partitionUsageInPercentage = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "TotalPartitionSize", "HardwareMonitor.ini");
            diskMonitorSettings.totalPartitionSize = Convert.ToInt32(readResult);

            // The key name is AvailablePartition, so the INI file must use that spelling for this
            // value to reach availablePartitionSize.
            readResult = setupIni.IniReadValue("Disk Items", "AvailablePartition", "HardwareMonitor.ini");
            diskMonitorSettings.availablePartitionSize = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads four keys of "Mainboard Items" into the caller's struct in declared order.
        /// </summary>
        public void ReadMainboardItemSettingsFromConfigFile(ref MainboardMonitorSettings mainboardMonitorSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("Mainboard Items", "EnableMonitorFunction", "HardwareMonitor.ini");
            mainboardMonitorSettings.enableMonitorFunction = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "MainboardPowerIndicator", "HardwareMonitor.ini");
            mainboardMonitorSettings.mainboardPowerIndicator = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "MainboardTemperature", "HardwareMonitor.ini");
            mainboardMonitorSettings.mainboardTemperature = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "MainboardVoltage", "HardwareMonitor.ini");
            mainboardMonitorSettings.mainboardVoltage = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads four keys of "Network Items". The alert reader for this device uses the same
        /// section with different keys.
        /// </summary>
        public void ReadNetworkItemSettingsFromConfigFile(ref NetworkMonitorSettings networkMonitorSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            // The same EnableMonitorFunction key name as the other devices, kept apart only by the
            // "Network Items" section.
            readResult = setupIni.IniReadValue("Network Items", "EnableMonitorFunction", "HardwareMonitor.ini");
            networkMonitorSettings.enableMonitorFunction = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Network Items", "ConnectionStatus", "HardwareMonitor.ini");
            networkMonitorSettings.connectionStatus = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Network Items", "LinkSpeed", "HardwareMonitor.ini");
            networkMonitorSettings.linkSpeed = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Network Items", "NetworkUtilization", "HardwareMonitor.ini");
            networkMonitorSettings.networkUtilization = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads two keys from the "SerialPort Items" section, whose name differs from the struct's
        /// name.
        /// </summary>
        public void ReadSerialItemSettingsFromConfigFile(ref SerialMonitorSettings serialMonitorSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("SerialPort Items", "EnableMonitorFunction", "HardwareMonitor.ini");
            serialMonitorSettings.enableMonitorFunction = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("SerialPort Items", "EachPortInUse", "HardwareMonitor.ini");
            serialMonitorSettings.eachPortInUse = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads the single ScanInterval key from "User Settings". As with the other readers, a
        /// value that is not an integer throws and leaves scanInterval unchanged, because the
        /// assignment happens only after the conversion succeeds.
        /// </summary>
        public void ReadCommonItemSettingsFromConfigFile(ref CommonMonitorSettings commonMonitorSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("User Settings", "ScanInterval", "HardwareMonitor.ini");
            commonMonitorSettings.scanInterval = Convert.ToInt32(readResult);
        }


        #region Alert

        /// <summary>
        /// Fills all five alert groups in a fixed order, passing each nested field by ref so the
        /// caller's AlertSettings is updated in place. An exception in one group stops the
        /// sequence: earlier groups are already read and later ones are left untouched.
        /// </summary>
        public void ReadAlertSettingsFromConfigFile(ref AlertSettings alertSettings)
        {
            ReadCPUAlertSettingsFromConfigFile(ref alertSettings.cpuAlertSettings);
            ReadMemoryAlertSettingsFromConfigFile(ref alertSettings.memoryAlertSettings);
            ReadDiskAlertSettingsFromConfigFile(ref alertSettings.diskAlertSettings);
            ReadMainboardAlertSettingsFromConfigFile(ref alertSettings.mainboardAlertSettings);
            ReadNetworkAlertSettingsFromConfigFile(ref alertSettings.networkAlertSettings);
        }

        /// <summary>
        /// Reads the 17 CPU alert keys from the same "CPU Items" section that
        /// ReadCPUItemSettingsFromConfigFile uses. Example: if UsageThresholdMax comes back as "90"
        /// the field becomes 90, and WriteCPUAlertSettingsToConfigFile later stores 90.ToString(),
        /// which is "90", under the same key.
        /// </summary>
        public void ReadCPUAlertSettingsFromConfigFile(ref CpuAlertSettings cpuAlertSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            // The usage enables are read first, then thresholds, log and relay flags, then the
            // temperature block. A parse failure in this order leaves later fields such as the
            // temperature thresholds at their previous values.
            readResult = setupIni.IniReadValue("CPU Items", "EnableUsageAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enableUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnableMinUsageAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enableMinUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnableMaxUsageAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enableMaxUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnablePeriodUsageAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enablePeriodUsageAlert = Convert.ToInt32(readResult);

            // Thresholds are taken as stored. Min and max are not compared, so a file with Min
            // above Max gives that same pair in the struct.
            readResult = setupIni.IniReadValue("CPU Items", "UsageThresholdMin", "HardwareMonitor.ini");
            cpuAlertSettings.usageThresholdMin = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "UsageThresholdMax", "HardwareMonitor.ini");
            cpuAlertSettings.usageThresholdMax = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "UsageThresholdPeriod", "HardwareMonitor.ini");
            cpuAlertSettings.usageThresholdPeriod = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnableUsageLog", "HardwareMonitor.ini");
            cpuAlertSettings.enableUsageLog = Convert.ToInt32(readResult);

            // One relay-output flag for the whole CPU group. It is read once and shared by the
            // usage and temperature alerts rather than split between them.
            readResult = setupIni.IniReadValue("CPU Items", "EnableRelayOutput", "HardwareMonitor.ini");
            cpuAlertSettings.enableRelayOutput = Convert.ToInt32(readResult);

            // The temperature enables and thresholds have their own keys, so a usage change in the
            // file never moves them.
            readResult = setupIni.IniReadValue("CPU Items", "EnableTemperatureAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enableTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnableMinTemperatureAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enableMinTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnableMaxTemperatureAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enableMaxTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnablePeriodTemperatureAlert", "HardwareMonitor.ini");
            cpuAlertSettings.enablePeriodTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "TemperatureThresholdMin", "HardwareMonitor.ini");
            cpuAlertSettings.temperatureThresholdMin = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "TemperatureThresholdMax", "HardwareMonitor.ini");
            cpuAlertSettings.temperatureThresholdMax = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "TemperatureThresholdPeriod", "HardwareMonitor.ini");
            cpuAlertSettings.temperatureThresholdPeriod = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("CPU Items", "EnableTemperatureLog", "HardwareMonitor.ini");
            cpuAlertSettings.enableTemperatureLog = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads nine keys of "Memory Items", the same nine names the CPU usage block uses, so the
        /// two sections differ only by section name.
        /// </summary>
        public void ReadMemoryAlertSettingsFromConfigFile(ref MemoryAlertSettings memoryAlertSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("Memory Items", "EnableUsageAlert", "HardwareMonitor.ini");
            memoryAlertSettings.enableUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "EnableMinUsageAlert", "HardwareMonitor.ini");
            memoryAlertSettings.enableMinUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "EnableMaxUsageAlert", "HardwareMonitor.ini");
            memoryAlertSettings.enableMaxUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "EnablePeriodUsageAlert", "HardwareMonitor.ini");
            memoryAlertSettings.enablePeriodUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "UsageThresholdMin", "HardwareMonitor.ini");
            memoryAlertSettings.usageThresholdMin = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "UsageThresholdMax", "HardwareMonitor.ini");
            memoryAlertSettings.usageThresholdMax = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "UsageThresholdPeriod", "HardwareMonitor.ini");
            memoryAlertSettings.usageThresholdPeriod = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "EnableUsageLog", "HardwareMonitor.ini");
            memoryAlertSettings.enableUsageLog = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Memory Items", "EnableRelayOutput", "HardwareMonitor.ini");
            memoryAlertSettings.enableRelayOutput = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads the nine disk keys in the same key order as the memory reader, even though
        /// DiskAlertSettings declares enableRelayOutput before enableUsageLog. Each value is
        /// matched by key, so the order has no effect.
        /// </summary>
        public void ReadDiskAlertSettingsFromConfigFile(ref DiskAlertSettings diskAlertSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            readResult = setupIni.IniReadValue("Disk Items", "EnableUsageAlert", "HardwareMonitor.ini");
            diskAlertSettings.enableUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "EnableMinUsageAlert", "HardwareMonitor.ini");
            diskAlertSettings.enableMinUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "EnableMaxUsageAlert", "HardwareMonitor.ini");
            diskAlertSettings.enableMaxUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "EnablePeriodUsageAlert", "HardwareMonitor.ini");
            diskAlertSettings.enablePeriodUsageAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "UsageThresholdMin", "HardwareMonitor.ini");
            diskAlertSettings.usageThresholdMin = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "UsageThresholdMax", "HardwareMonitor.ini");
            diskAlertSettings.usageThresholdMax = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "UsageThresholdPeriod", "HardwareMonitor.ini");
            diskAlertSettings.usageThresholdPeriod = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "EnableUsageLog", "HardwareMonitor.ini");
            diskAlertSettings.enableUsageLog = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Disk Items", "EnableRelayOutput", "HardwareMonitor.ini");
            diskAlertSettings.enableRelayOutput = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads eleven keys of "Mainboard Items", starting with the power-indicator alert flag,
        /// then the temperature enables, thresholds and the two log flags.
        /// </summary>
        public void ReadMainboardAlertSettingsFromConfigFile(ref MainboardAlertSettings mainboardAlertSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            // EnablePowerIndicatorAlert is separate from the monitor item MainboardPowerIndicator
            // read by ReadMainboardItemSettingsFromConfigFile, though both sit in the same
            // section.
            readResult = setupIni.IniReadValue("Mainboard Items", "EnablePowerIndicatorAlert", "HardwareMonitor.ini");
            mainboardAlertSettings.enablePowerIndicatorAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnableTemperatureAlert", "HardwareMonitor.ini");
            mainboardAlertSettings.enableTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnableMinTemperatureAlert", "HardwareMonitor.ini");
            mainboardAlertSettings.enableMinTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnableMaxTemperatureAlert", "HardwareMonitor.ini");
            mainboardAlertSettings.enableMaxTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnablePeriodTemperatureAlert", "HardwareMonitor.ini");
            mainboardAlertSettings.enablePeriodTemperatureAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "TemperatureThresholdMin", "HardwareMonitor.ini");
            mainboardAlertSettings.temperatureThresholdMin = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "TemperatureThresholdMax", "HardwareMonitor.ini");
            mainboardAlertSettings.temperatureThresholdMax = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "TemperatureThresholdPeriod", "HardwareMonitor.ini");
            mainboardAlertSettings.temperatureThresholdPeriod = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnableTemperatureLog", "HardwareMonitor.ini");
            mainboardAlertSettings.enableTemperatureLog = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnablePowerLog", "HardwareMonitor.ini");
            mainboardAlertSettings.enablePowerLog = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Mainboard Items", "EnableRelayOutput", "HardwareMonitor.ini");
            mainboardAlertSettings.enableRelayOutput = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Reads three keys from "Network Items". Two key names differ from their fields.
        /// </summary>
        public void ReadNetworkAlertSettingsFromConfigFile(ref NetworkAlertSettings networkAlertSettings)
        {
            String readResult;
            SetupIni setupIni = new SetupIni();

            // EnableAlert feeds enableDisconnectAlert, and EnableLog on the next read feeds
            // enableDisconnectLog.
            readResult = setupIni.IniReadValue("Network Items", "EnableAlert", "HardwareMonitor.ini");
            networkAlertSettings.enableDisconnectAlert = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Network Items", "EnableLog", "HardwareMonitor.ini");
            networkAlertSettings.enableDisconnectLog = Convert.ToInt32(readResult);

            readResult = setupIni.IniReadValue("Network Items", "EnableRelayOutput", "HardwareMonitor.ini");
            networkAlertSettings.enableRelayOutput = Convert.ToInt32(readResult);
        }

        /// <summary>
        /// Writes the five alert groups in the same order the reader fills them. The argument is a
        /// copy, so nothing here can change the caller's value. Each group's writer makes its own
        /// SetupIni and issues one IniWriteValue per field, so if one call throws, the writes
        /// issued before it have already been made.
        /// </summary>
        public void WriteAlertSettingsToConfigFile(AlertSettings alertSettings)
        {
            WriteCPUAlertSettingsToConfigFile(alertSettings.cpuAlertSettings);
            WriteMemoryAlertSettingsToConfigFile(alertSettings.memoryAlertSettings);
            WriteDiskAlertSettingsToConfigFile(alertSettings.diskAlertSettings);
            WriteMainboardAlertSettingsToConfigFile(alertSettings.mainboardAlertSettings);
            WriteNetworkAlertSettingsToConfigFile(alertSettings.networkAlertSettings);
        }

        /// <summary>
        /// Writes all 17 CpuAlertSettings fields to "CPU Items" with int.ToString, under the keys
        /// ReadCPUAlertSettingsFromConfigFile reads, so a read after a write returns the same
        /// numbers. The write order differs from the struct and reader order, but each value goes
        /// to its own key, so the order does not change the result.
        /// </summary>
        public void WriteCPUAlertSettingsToConfigFile(CpuAlertSettings cpuAlertSettings)
        {
            SetupIni setupIni = new SetupIni();
            // int.ToString produces the decimal text that Convert.ToInt32 parses back, for example
            // 0 becomes "0" and reads back as 0.
            setupIni.IniWriteValue("CPU Items", "EnableUsageAlert", cpuAlertSettings.enableUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnableMinUsageAlert", cpuAlertSettings.enableMinUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnableMaxUsageAlert", cpuAlertSettings.enableMaxUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnablePeriodUsageAlert", cpuAlertSettings.enablePeriodUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnableUsageLog", cpuAlertSettings.enableUsageLog.ToString(), "HardwareMonitor.ini");

            // Thresholds are written without being checked against each other, matching the
            // reader, so a reversed min and max survives a round trip.
            setupIni.IniWriteValue("CPU Items", "UsageThresholdMin", cpuAlertSettings.usageThresholdMin.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "UsageThresholdMax", cpuAlertSettings.usageThresholdMax.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "UsageThresholdPeriod", cpuAlertSettings.usageThresholdPeriod.ToString(), "HardwareMonitor.ini");

            // Written once for the whole CPU group, mirroring the single EnableRelayOutput read.
            setupIni.IniWriteValue("CPU Items", "EnableRelayOutput", cpuAlertSettings.enableRelayOutput.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("CPU Items", "EnableTemperatureAlert", cpuAlertSettings.enableTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnableMinTemperatureAlert", cpuAlertSettings.enableMinTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnableMaxTemperatureAlert", cpuAlertSettings.enableMaxTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnablePeriodTemperatureAlert", cpuAlertSettings.enablePeriodTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "EnableTemperatureLog", cpuAlertSettings.enableTemperatureLog.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "TemperatureThresholdMin", cpuAlertSettings.temperatureThresholdMin.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "TemperatureThresholdMax", cpuAlertSettings.temperatureThresholdMax.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("CPU Items", "TemperatureThresholdPeriod", cpuAlertSettings.temperatureThresholdPeriod.ToString(), "HardwareMonitor.ini");
        }

        /// <summary>
        /// Writes the nine memory alert fields to "Memory Items" under the same keys the memory
        /// reader uses.
        /// </summary>
        public void WriteMemoryAlertSettingsToConfigFile(MemoryAlertSettings memoryAlertSettings)
        {
            SetupIni setupIni = new SetupIni();
            setupIni.IniWriteValue("Memory Items", "EnableUsageAlert", memoryAlertSettings.enableUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Memory Items", "EnableMinUsageAlert", memoryAlertSettings.enableMinUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Memory Items", "EnableMaxUsageAlert", memoryAlertSettings.enableMaxUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Memory Items", "EnablePeriodUsageAlert", memoryAlertSettings.enablePeriodUsageAlert.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("Memory Items", "UsageThresholdMin", memoryAlertSettings.usageThresholdMin.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Memory Items", "UsageThresholdMax", memoryAlertSettings.usageThresholdMax.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Memory Items", "UsageThresholdPeriod", memoryAlertSettings.usageThresholdPeriod.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("Memory Items", "EnableUsageLog", memoryAlertSettings.enableUsageLog.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Memory Items", "EnableRelayOutput", memoryAlertSettings.enableRelayOutput.ToString(), "HardwareMonitor.ini");
        }

        /// <summary>
        /// Writes the nine disk alert fields to "Disk Items". As in the reader, each value goes by
        /// key, so the struct's field order does not matter.
        /// </summary>
        public void WriteDiskAlertSettingsToConfigFile(DiskAlertSettings diskAlertSettings)
        {
            SetupIni setupIni = new SetupIni();
            setupIni.IniWriteValue("Disk Items", "EnableUsageAlert", diskAlertSettings.enableUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Disk Items", "EnableMinUsageAlert", diskAlertSettings.enableMinUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Disk Items", "EnableMaxUsageAlert", diskAlertSettings.enableMaxUsageAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Disk Items", "EnablePeriodUsageAlert", diskAlertSettings.enablePeriodUsageAlert.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("Disk Items", "UsageThresholdMin", diskAlertSettings.usageThresholdMin.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Disk Items", "UsageThresholdMax", diskAlertSettings.usageThresholdMax.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Disk Items", "UsageThresholdPeriod", diskAlertSettings.usageThresholdPeriod.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("Disk Items", "EnableUsageLog", diskAlertSettings.enableUsageLog.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Disk Items", "EnableRelayOutput", diskAlertSettings.enableRelayOutput.ToString(), "HardwareMonitor.ini");
        }

        /// <summary>
        /// Writes the eleven mainboard alert fields to "Mainboard Items" under the keys
        /// ReadMainboardAlertSettingsFromConfigFile reads.
        /// </summary>
        public void WriteMainboardAlertSettingsToConfigFile(MainboardAlertSettings mainboardAlertSettings)
        {
            SetupIni setupIni = new SetupIni();
            // The power-indicator alert flag goes to its own key and does not touch the
            // MainboardPowerIndicator monitor item.
            setupIni.IniWriteValue("Mainboard Items", "EnablePowerIndicatorAlert", mainboardAlertSettings.enablePowerIndicatorAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "EnableTemperatureAlert", mainboardAlertSettings.enableTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "EnableMinTemperatureAlert", mainboardAlertSettings.enableMinTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "EnableMaxTemperatureAlert", mainboardAlertSettings.enableMaxTemperatureAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "EnablePeriodTemperatureAlert", mainboardAlertSettings.enablePeriodTemperatureAlert.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("Mainboard Items", "TemperatureThresholdMin", mainboardAlertSettings.temperatureThresholdMin.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "TemperatureThresholdMax", mainboardAlertSettings.temperatureThresholdMax.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "TemperatureThresholdPeriod", mainboardAlertSettings.temperatureThresholdPeriod.ToString(), "HardwareMonitor.ini");

            setupIni.IniWriteValue("Mainboard Items", "EnableTemperatureLog", mainboardAlertSettings.enableTemperatureLog.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "EnablePowerLog", mainboardAlertSettings.enablePowerLog.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Mainboard Items", "EnableRelayOutput", mainboardAlertSettings.enableRelayOutput.ToString(), "HardwareMonitor.ini");
        }


        /// <summary>
        /// Writes the three network alert fields to "Network Items".
        /// </summary>
        public void WriteNetworkAlertSettingsToConfigFile(NetworkAlertSettings networkAlertSettings)
        {
            SetupIni setupIni = new SetupIni();
            // enableDisconnectAlert goes to EnableAlert and enableDisconnectLog to EnableLog, the
            // same keys the network reader uses, so renaming either key means changing both
            // methods together.
            setupIni.IniWriteValue("Network Items", "EnableAlert", networkAlertSettings.enableDisconnectAlert.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Network Items", "EnableLog", networkAlertSettings.enableDisconnectLog.ToString(), "HardwareMonitor.ini");
            setupIni.IniWriteValue("Network Items", "EnableRelayOutput", networkAlertSettings.enableRelayOutput.ToString(), "HardwareMonitor.ini");
        }
        #endregion


    }
}
