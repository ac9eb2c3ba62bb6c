/*
 * Shows a device's CPU usage on a gauge and raises a timed alert when usage stays above a
 * threshold while an external load program runs. The constructor fills in the model name and
 * picture, starts a one-second timer and loads the saved threshold from HardwareMonitor.ini. Each
 * tick reads CPU status from shared memory and, during a run, counts consecutive seconds above the
 * threshold. Start and Stop mark a run by disabling or re-enabling btnStart and the inputs. They
 * also write the alert switches to ini files, launch or kill bit.exe and restart the monitor
 * service, and Stop releases the alert output through PerformAlertOutput.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Telerik.Windows.Controls.Gauge;
using HardwareMonitor;
using System.ServiceProcess;
using System.Diagnostics;
using System.IO;

namespace HardwareMonitorDemo
{
    public partial class MainWindow : Window
    {
        Utils utility = new Utils();
        SetupIni setupIni = new SetupIni();

        private DispatcherTimer timer;
        /// <summary>
        /// Filled once by InitializeModel and reused as the section name in DeviceProfile.ini by
        /// Start, Stop and PerformAlertOutput.
        /// </summary>
        StringBuilder deviceName = new StringBuilder();

        /// <summary>
        /// True while the red alert may still be raised in the current over-threshold streak. It is
        /// cleared once the alert fires so the colour is not set again each second, and set again
        /// on reset, Start and Stop.
        /// </summary>
        private bool alertflag;

        public MainWindow()
        {
            this.InitializeComponent();
            InitializeModel();
            InitializeDataUpdateThread();

            // Index 3 selects 30, because TimeSelection_Initialized has already added 0, 5, 10, 30
            // and 60 while InitializeComponent ran.
            TimeSelection.SelectedIndex = 3;

            string result = setupIni.IniReadValue("CPU Items", "UsageThresholdMax", "HardwareMonitor.ini");
            UsageThreshold.Text = result;
        }

        public void InitializeModel()
        {
            MonitorItem.GetDeviceName(deviceName);
            textModelName.Content = deviceName + " Series";

            // Every model except the one named in the comparison gets this description; that one
            // keeps the label's default content.
            if (deviceName.ToString() != "DA-820")
                textModelDesc.Content = "IEC 61850-3 Substation Computer";

            string location = string.Format("images\\{0}.png", deviceName);
            string filePath = AppDomain.CurrentDomain.BaseDirectory + location;
            // If no picture exists for the model under the images folder, ModelPicture keeps its
            // current source.
            if (File.Exists(filePath))
            {
                Uri uri = new Uri(filePath, UriKind.RelativeOrAbsolute);
                this.ModelPicture.Source = BitmapFrame.Create(uri);
            }
        }

        public void InitializeDataUpdateThread()
        {
            timer = new DispatcherTimer();
            // The one-second interval is what makes numericIndicator a count of seconds spent
            // above the threshold.
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            MonitorItem.MXCPUSTATUS cpuStatus = new MonitorItem.MXCPUSTATUS(); 
            SharedMemory.GetCpuStatusFromSharedMemory(ref cpuStatus);
            cpuUsageGaugeValue.Value = cpuStatus.averageUsageInPercentage;

            // A disabled btnStart means a run is active. Example with threshold 80 and period 10:
            // readings above 80 for ten ticks in a row bring the counter to 10 and turn it red.
            // Any reading at or below 80 sends control to the else branch.
            if (btnStart.IsEnabled == false && cpuUsageGaugeValue.Value > Convert.ToInt32(UsageThreshold.Text))
            {
                numericIndicator.Value++;
                // Because of alertflag, the colour is set only on the first tick that reaches the
                // period. With period 0, the first tick above the threshold counts to 1 and turns
                // red at once.
                if (numericIndicator.Value >= Convert.ToInt32(TimeSelection.SelectedValue.ToString()) && alertflag == true)
                {
                    numericIndicator.Foreground = Brushes.Red;
                    alertflag = false;
                }
            }
            else
            {
                // Outside a run, or on any reading at or below the threshold, the streak restarts
                // from zero with the normal colour.
                alertflag = true;
                numericIndicator.Value = 0;
                numericIndicator.Foreground = new SolidColorBrush(Color.FromRgb(0, 163, 154));
            }
        }

        private void sliAlertOutput_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Snaps the slider to 1 or 2; for example, 1.7 becomes 2. Setting the value raises
            // this handler again, but the snapped value maps to itself, so the calls stop there.
            // The result is later saved as AlertOutputType.
            if (sliAlertOutput.Value >= 1.5)
                sliAlertOutput.Value = 2;
            else
                sliAlertOutput.Value = 1;
        }

        private void TimeSelection_Initialized(object sender, EventArgs e)
        {
            TimeSelection.Items.Add(0);
            TimeSelection.Items.Add(5);
            TimeSelection.Items.Add(10);
            TimeSelection.Items.Add(30);
            TimeSelection.Items.Add(60);
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            int threshold;
            // Only whole numbers from 0 to 100 are accepted, the same range as the gauge scale: the
            // timer and ConfigFile read the threshold as an int.
            if (int.TryParse(UsageThreshold.Text, out threshold) && (threshold <= 100) && (threshold >= 0))
            {
                string filename = null;
                bool appFound = false;

                // The 64-bit Program Files path is checked before the x86 one. If neither holds
                // bit.exe, nothing is written or started.
                if (File.Exists(@"C:\Program Files\BurnInTest\bit.exe"))
                {
                    filename = @"C:\Program Files\BurnInTest\bit.exe";
                    appFound = true;
                }
                else if (File.Exists(@"C:\Program Files (x86)\BurnInTest\bit.exe"))
                {
                    filename = @"C:\Program Files (x86)\BurnInTest\bit.exe";
                    appFound = true;
                }

                if (appFound)
                {
                    // alertflag starts true so the first full period can raise the alert.
                    // Disabling btnStart is the run state that the timer and Stop check.
                    alertflag = true;
                    TimeSelection.IsEnabled = false;
                    UsageThreshold.IsEnabled = false;
                    btnStart.IsEnabled = false;
                    sliAlertOutput.IsEnabled = false;

                    setupIni.IniWriteValue("CPU Items", "EnableUsageAlert", "1", "HardwareMonitor.ini");
                    setupIni.IniWriteValue("CPU Items", "EnableMaxUsageAlert", "1", "HardwareMonitor.ini");
                    setupIni.IniWriteValue("CPU Items", "EnablePeriodUsageAlert", "1", "HardwareMonitor.ini");
                    setupIni.IniWriteValue("CPU Items", "EnableRelayOutput", "1", "HardwareMonitor.ini");
                    setupIni.IniWriteValue("CPU Items", "UsageThresholdMax", UsageThreshold.Text, "HardwareMonitor.ini");
                    setupIni.IniWriteValue("CPU Items", "UsageThresholdPeriod", TimeSelection.SelectedValue.ToString(), "HardwareMonitor.ini");
                    // The snapped slider value is written as "1" or "2", which selects the
                    // LocalRelay or IoLogicRelay case in PerformAlertOutput.
                    setupIni.IniWriteValue(deviceName.ToString(), "AlertOutputType", sliAlertOutput.Value.ToString(), "DeviceProfile.ini");

                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = filename;
                    startInfo.Arguments = "-r";
                    Process.Start(startInfo);

                    // The service is restarted only after every value above is written, so it
                    // starts while the files already hold them.
                    RestartService("Selmeria Hardware Monitor", 10000);
                }
                else
                {
                    MessageBox.Show("BurnIn test not install, please install the application first.");
                }
            }
            else
            {
                MessageBox.Show("Invalid value, please re-enter the value");
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (btnStart.IsEnabled == false)
            {
                alertflag = true;
                TimeSelection.IsEnabled = true;
                UsageThreshold.IsEnabled = true;
                btnStart.IsEnabled = true;
                sliAlertOutput.IsEnabled = true;
                numericIndicator.Value = 0;

                setupIni.IniWriteValue("CPU Items", "EnableUsageAlert", "0", "HardwareMonitor.ini");
                setupIni.IniWriteValue("CPU Items", "EnableMaxUsageAlert", "0", "HardwareMonitor.ini");
                setupIni.IniWriteValue("CPU Items", "EnablePeriodUsageAlert", "0", "HardwareMonitor.ini");
                setupIni.IniWriteValue("CPU Items", "EnableRelayOutput", "0", "HardwareMonitor.ini");

                // Runs before AlertOutputType is reset to 0, so it acts on the type saved at
                // Start. Types 1 and 2 drive the relay with 1, while type 0 runs the Alert Stop
                // program from CustomSetting.ini.
                PerformAlertOutput(deviceName.ToString(), 1);
                setupIni.IniWriteValue(deviceName.ToString(), "AlertOutputType", "0", "DeviceProfile.ini");

                // Only the first process named bit is killed; any others keep running.
                Process[] processList = Process.GetProcessesByName("bit");
                if (processList.Length > 0)
                {
                    processList[0].Kill();
                }

                RestartService("Selmeria Hardware Monitor", 10000);
            }
            else
            {
                MessageBox.Show("Has stopped working");
            }
        }

        public void RestartService(string serviceName, int timeoutMilliseconds)
        {
            ServiceController service = new ServiceController(serviceName);
            try
            {
                // Stop and start share one time budget. For example, with 10000 ms and a stop that
                // takes 3000 ms, the wait for Running gets the remaining 7000 ms.
                int millisec1 = Environment.TickCount;
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

                // count the rest of the timeout
                int millisec2 = Environment.TickCount;
                timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds - (millisec2 - millisec1));

                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing service or a wait that times out, is reported in
                // a message box instead of propagating to the button handler. The controller is
                // still disposed.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                service.Dispose();
            }
        }

        /*
         * AlertOutputType=0 CPU Proactive Monitoring
         * AlertOutputType=1 LocalRelay
         * AlertOutputType=2 IoLogicRelay
         * */
        public void PerformAlertOutput(string deviceName, int relayOutput)
        {
            int alertOutputType = 0;
            string fileName = string.Empty;
            string arguments = string.Empty;

            // The ini text is converted to an int. A value outside 0 to 2 matches no case, so no
            // output is performed.
            alertOutputType = Convert.ToInt32(setupIni.IniReadValue(deviceName, "AlertOutputType", "DeviceProfile.ini"));

            Alert alert = new Alert();

            switch (alertOutputType)
            {
                case 0:
                    // relayOutput 0 runs the Alert Start entry and 1 runs the Alert Stop entry.
                    // Any other value runs nothing.
                    if (relayOutput == 0)
                    {
                        fileName = setupIni.IniReadValue("Alert Start", "FileName", "CustomSetting.ini");
                        arguments = setupIni.IniReadValue("Alert Start", "Arguments", "CustomSetting.ini");
                        utility.ExecuteProgram(fileName, arguments, true);
                    }

                    if (relayOutput == 1)
                    {
                        fileName = setupIni.IniReadValue("Alert Stop", "FileName", "CustomSetting.ini");
                        arguments = setupIni.IniReadValue("Alert Stop", "Arguments", "CustomSetting.ini");
                        utility.ExecuteProgram(fileName, arguments, true);
                    }
                    break;
                case 1:
                    // The Alert object acts through whichever output object is assigned here, and
                    // the relayOutput value is passed on as a uint.
                    alert.alertOutput = new LocalRelayOutput();
                    alert.PerformAlertOutput((uint)relayOutput);
                    break;
                case 2:
                    alert.alertOutput = new IoLogicRelayOutput();
                    alert.PerformAlertOutput((uint)relayOutput);
                    break;
            }
        }
    }
}
