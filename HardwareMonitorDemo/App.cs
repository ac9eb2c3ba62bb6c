using System.Windows;

using HardwareMonitor;

namespace HardwareMonitorDemo
{
    public partial class App : Application
    {
    }
}
