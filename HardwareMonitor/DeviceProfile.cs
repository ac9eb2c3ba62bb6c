using System;

namespace HardwareMonitor
{
    /// <summary>
    /// Per-device settings, kept in DeviceProfile.ini under a section named after the device.
    /// </summary>
    public class DeviceProfile
    {
        public struct DeviceProfileSettings
        {
            /// <summary>
            /// 0 runs the custom alert programs, 1 the local relay, 2 the ioLogik relay.
            /// </summary>
            public int alertOutputType;
        }

        public void ReadDeviceProfile(string deviceName, ref DeviceProfileSettings deviceProfileSettings)
        {
            SetupIni setupIni = new SetupIni();

            // A null result gives 0.
            string readResult = setupIni.IniReadValue(deviceName, "AlertOutputType", "DeviceProfile.ini");
            deviceProfileSettings.alertOutputType = Convert.ToInt32(readResult);
        }
    }
}
