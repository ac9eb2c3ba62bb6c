/*
 * Declares one method that receives an alert output value as a uint.
 */
namespace HardwareMonitor
{
    public interface IAlertOutput
    {
        void SetAlertOutput(uint alertOutput);
    }
}
