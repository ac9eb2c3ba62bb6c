using System.Text;

namespace HardwareMonitor
{
    /// <summary>
    /// Sets the relay of this computer.
    /// </summary>
    public class LocalRelayOutput : IAlertOutput
    {
        public void SetAlertOutput(uint alertOutput)
        {
            StringBuilder deviceName = new StringBuilder();
            MonitorItem.GetDeviceName(deviceName);
            Alert.SendAlert(deviceName, (int)alertOutput);
        }
    }
}
