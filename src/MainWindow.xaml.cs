using System;
using System.Linq;
using System.Windows.Interop;
using System.Timers;
using System.Diagnostics;
using System.Windows;
using M2AppDeviceInfo.ViewModels;
using M2AppDeviceInfo.DeviceInfo;
using System.Windows.Controls;
using System.Reflection;

namespace M2AppDeviceInfo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Class that contains the information to be displayed.
        public DeviceInfoViewModel DeviceInfoVM { get; set; }

        //Timer object used to update device info when access is transferred from 5300 to M2App.
        Timer timer;

        //CONSTRUCTOR
        public MainWindow()
        {
            //Instantiate datacontext viewmodel datacontext.
            DeviceInfoVM = new DeviceInfoViewModel();

            //Initialize the component
            InitializeComponent();

            // DataContext is set after InitializeComponent, so the bindings in the XAML resolve
            // against this view model once it is assigned.
            this.DataContext = DeviceInfoVM;

            //Instantiate the timer.
            timer = new Timer();
                
            //Timer interval used to check for new information.
            timer.Elapsed += TimerTick;
            // 5000 ms, so battery status is refreshed every 5 seconds.
            timer.Interval = 5000;
            timer.Start();

            //Get the keyboard version.
            string keyboardVersion = DeviceInfoVM.KeyBoardVersion;

            //Get the expansion id.
            uint expansionId = DeviceInfoVM.ExpansionIdByte;

            //Hide RFID region.
            if ((expansionId == UInt32.MaxValue) || (((expansionId & 0x01F0) != 0) && ((expansionId & 0x01F0) != (0x0020)) && ((expansionId & 0x01F0) != (0x0040)) && ((expansionId & 0x01F0) != (0x0050)) && ((expansionId & 0x01F0) != (0x00C0))))
                {
                // The RFID rows stay visible only when the id is not UInt32.MaxValue and bits 4 to
                // 8 (mask 0x01F0) are 0x000, 0x020, 0x040, 0x050 or 0x0C0. For example, 0x0125
                // masks to 0x0120 and hides them. Hidden keeps the row's space, so the grid does
                // not shift.
                tbRfidRegionLabel.Visibility = Visibility.Hidden;
                tbRfidRegion.Visibility = Visibility.Hidden;
            }

            //Hide Expansion ID bluetooth.
            if ((expansionId & 0x01F0) != (0x00A0))
            {
                // The XR Bluetooth line is shown only when the masked field equals 0x0A0.
                tbXRBluetooth.Visibility = Visibility.Hidden;
                }

            //Hide labels and format window if running with 5300 hardware.
            if (DeviceInfoVM.M3_DllPresent)
            {
                pmicLabel.Visibility = Visibility.Hidden;
                pmicVersion.Visibility = Visibility.Hidden;

                // With the M3 dll present, the shared row is labelled as the EC version.
                emcLabel.Text = Properties.Resources.ECVersionLabel;

                if (!DeviceInfoVM.Battery2Present)
                {
                    battery2Label.Visibility = Visibility.Hidden;
                    battery2Status.Visibility = Visibility.Hidden;
                }
            }
            else    //Hide labels and format window if running with M2 hardware.
            {
                emcLabel.Text = Properties.Resources.StringULPMCVersionLabel;

                wifiLabel.Visibility = Visibility.Hidden;
                wifiType.Visibility = Visibility.Hidden;

                bluetoothLabel.Visibility = Visibility.Hidden;
                bluetoothType.Visibility = Visibility.Hidden;

                battery1Label.Visibility = Visibility.Hidden;
                battery1Status.Visibility = Visibility.Hidden;

                battery2Label.Visibility = Visibility.Hidden;
                battery2Status.Visibility = Visibility.Hidden;
            }

            //Hide keyboard version if not present.
            if (keyboardVersion == null)
            {
                KeyBoardVersion.Visibility = Visibility.Hidden;
                keyboardVersionLabel.Visibility = Visibility.Hidden;
            }
            else
            {
                //Set keyboard version.
                KeyBoardVersion.Text = keyboardVersion;
            }
        }

        //Method to bring the window to the foreground.
        public void BringToForeground()
        {
            if (this.WindowState == WindowState.Minimized || this.Visibility == Visibility.Hidden)
            {
                // Show comes first so that a hidden window becomes visible before it is restored
                // to Normal.
                Show();
                this.WindowState = WindowState.Normal;
            }

            // According to some sources these steps gurantee that an app will be brought to foreground.
            Activate();
            // Setting Topmost and then clearing it raises the window above the others without
            // leaving it pinned on top.
            Topmost = true;
            Topmost = false;
            Focus();
        }

        //Method to display version in the window title upon startup.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            Title = Title + " v" + fvi.FileMajorPart + "." + fvi.FileMinorPart + "." + fvi.FileBuildPart;
        }

        //Method to run periodically to detect possible changes resulting from access change.
        private void TimerTick(Object sender, EventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a pool thread, so control access must be
            // marshalled to the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                // The view model raises no change notifications, so these assignments are what
                // refresh the text. They replace the XAML bindings with local values.
                battery1Status.Text = DeviceInfoVM.Battery1Status;
                battery2Status.Text = DeviceInfoVM.Battery2Status;

                battery1StatusLearn.Text = DeviceInfoVM.Battery1StatusLearn;
                battery2StatusLearn.Text = DeviceInfoVM.Battery2StatusLearn;
            });
        }
    }
}
