/*
 * Tests the INI round trip behind the alert and item settings, and the line-by-line editing done
 * by SetupIni, using files in the program folder. One test writes numbered alert settings through
 * Alert and reads them back for equality. Another writes a small INI by hand and reads disk and
 * common item settings from it. The last edits a file with SetupIni, then checks the exact
 * resulting lines and the null results for a missing section, key or file.
 */
using System;
using System.IO;
using System.Reflection;
using HardwareMonitor;
using Xunit;

// The tests share the program folder's ini files and the shared-memory segments, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HardwareMonitor.Tests
{
    public class ConfigFileTests
    {
        static readonly string IniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HardwareMonitor.ini");

        /// <summary>
        /// Gives each public field of T the next number in turn, so every field in every group gets
        /// a distinct value and a value read back under the wrong key fails the equality check. The
        /// struct is boxed into an object first, because FieldInfo.SetValue on an unboxed struct
        /// would change only a copy.
        /// </summary>
        static T Numbered<T>(ref int next)
        {
            object group = default(T);
            foreach (FieldInfo field in typeof(T).GetFields())
                field.SetValue(group, next++);
            return (T)group;
        }

        [Fact]
        public void AlertSettingsWrittenAreReadBackEqualInEveryGroup()
        {
            // Starting with no file means that every value read back must have come from this
            // write.
            File.Delete(IniPath);
            int next = 1;
            ConfigFile.AlertSettings written = new ConfigFile.AlertSettings();
            written.cpuAlertSettings = Numbered<ConfigFile.CpuAlertSettings>(ref next);
            written.memoryAlertSettings = Numbered<ConfigFile.MemoryAlertSettings>(ref next);
            written.diskAlertSettings = Numbered<ConfigFile.DiskAlertSettings>(ref next);
            written.mainboardAlertSettings = Numbered<ConfigFile.MainboardAlertSettings>(ref next);
            written.networkAlertSettings = Numbered<ConfigFile.NetworkAlertSettings>(ref next);

            Alert.SetAlertSettingsToConfigFile(null, written);
            ConfigFile.AlertSettings read = new ConfigFile.AlertSettings();
            Alert.GetAlertSettingsFromConfigFile(null, ref read);

            Assert.Equal(written, read);
            SetupIni setupIni = new SetupIni();
            // The network group's disconnect alert and log flags are stored under the keys
            // EnableAlert and EnableLog of the Network Items section, not under their field names.
            Assert.Equal(written.networkAlertSettings.enableDisconnectAlert.ToString(), setupIni.IniReadValue("Network Items", "EnableAlert", "HardwareMonitor.ini"));
            Assert.Equal(written.networkAlertSettings.enableDisconnectLog.ToString(), setupIni.IniReadValue("Network Items", "EnableLog", "HardwareMonitor.ini"));
        }

        [Fact]
        public void ItemSettingsAreReadFromTheirSectionsAndKeys()
        {
            // The key AvailablePartition fills availablePartitionSize. The usage percentage has no
            // key in the section, so it reads as 0.
            File.WriteAllText(IniPath, "[Disk Items]\nEnableMonitorFunction=1\nTotalPartitionSize=1\nAvailablePartition=7\n\n[User Settings]\nScanInterval=5\n");
            ConfigFile configFile = new ConfigFile();

            ConfigFile.DiskMonitorSettings disk = new ConfigFile.DiskMonitorSettings();
            configFile.ReadDiskItemSettingsFromConfigFile(ref disk);
            ConfigFile.CommonMonitorSettings common = new ConfigFile.CommonMonitorSettings();
            configFile.ReadCommonItemSettingsFromConfigFile(ref common);

            Assert.Equal(7, disk.availablePartitionSize);
            Assert.Equal(0, disk.partitionUsageInPercentage);
            Assert.Equal(5, common.scanInterval);
        }

        [Fact]
        public void SetupIniWriteKeepsOtherLinesAndReadGivesNullForWhatIsMissing()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SetupIniTest.ini");
            // The file holds a comment line, a key with spaces around the equals sign and a blank
            // line between the sections, so the checks can show that the writes keep them.
            File.WriteAllText(path, "; comment\n[A]\nKey=1\nOther = two\n\n[B]\nKey=3\n");
            SetupIni setupIni = new SetupIni();

            // Section and key match without regard to case, so Key=1 in [A] is replaced by a line
            // in the caller's spelling, key=9.
            setupIni.IniWriteValue("a", "key", "9", "SetupIniTest.ini");
            // The new key goes after the last non-blank line of [A], which is Other = two, so the
            // blank line before [B] stays where it was.
            setupIni.IniWriteValue("A", "New", "4", "SetupIniTest.ini");
            // There is no [C] section, so both the section header and the key are appended at the
            // end of the file.
            setupIni.IniWriteValue("C", "Key", "5", "SetupIniTest.ini");

            Assert.Equal(new[] { "; comment", "[A]", "key=9", "Other = two", "New=4", "", "[B]", "Key=3", "[C]", "Key=5" }, File.ReadAllLines(path));
            // The read trims the spaces around the value.
            Assert.Equal("two", setupIni.IniReadValue("A", "Other", "SetupIniTest.ini"));
            Assert.Null(setupIni.IniReadValue("B", "Other", "SetupIniTest.ini"));
            Assert.Null(setupIni.IniReadValue("D", "Key", "SetupIniTest.ini"));
            Assert.Null(setupIni.IniReadValue("A", "Key", "Missing.ini"));
        }
    }
}
