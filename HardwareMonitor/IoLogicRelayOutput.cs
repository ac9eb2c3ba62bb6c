using System.Text;

namespace HardwareMonitor
{
    /// <summary>
    /// Sets the relay of the ioLogik remote I/O unit.
    /// </summary>
    public class IoLogicRelayOutput : IAlertOutput
    {
        public void SetAlertOutput(uint alertOutput)
        {
            Alert.SendAlert(new StringBuilder("IoLogic"), (int)alertOutput);
        }
    }
}
