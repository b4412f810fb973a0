using M2AppDeviceInfo.DeviceInfo;
using System;
using System.Windows.Input;

namespace M2AppDeviceInfo.ViewModels
{
    /// <summary>
    /// This class contains the information to be displayed.
    /// </summary>
    public class DeviceInfoViewModel : NotificationBase
    {
        //Instantiate object that contains the system device info.
        private M2DeviceInfo deviceInfo;
        
        //Instantiate object that implements the behavior triggered when the learn more hyperlink is clicked.
        private BatteryLearnMoreClickedCommand _batteryLearnMoreClicked;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceInfoViewModel()
        {
            // A single device info object lives for the lifetime of the view model. Every property
            // below reads through to it on each get, and nothing is cached here.
            deviceInfo = new M2DeviceInfo();
        }

        /// <summary>
        /// This propert returns the bios family of the device.
        /// </summary>
        public string BiosFamily
        {
            get { return deviceInfo.BiosFamily; }
        }

        /// <summary>
        /// This property returns the bios version of the device.
        /// </summary>
        public string BiosVersion
        {
            get { return deviceInfo.BiosVersion; }
        }

        /// <summary>
        /// This property returns the PMIC version of the device.
        /// </summary>
        public string PmicVersion
        {
            get { return deviceInfo.PmicVersion; }
        }

        /// <summary>
        /// This property returns the board revision of the device.
        /// </summary>
        public string BoardRev
        {
            get { return deviceInfo.BoardRev; }
        }


        /// <summary>
        /// This property returns the bluetooth manufacturer and module.
        /// </summary>
        public string BluetoothType
        {
            get { return deviceInfo.BluetoothType; }
        }


        /// <summary>
        /// This property returns the wifi manufacturer and module.
        /// </summary>
        public string WifiType
        {
            get { return deviceInfo.WifiType; }
        }

        /// <summary>
        /// This property returns the cellular manufacturer and module.
        /// </summary>
        public string CellType
        {
            get { return deviceInfo.CellType; }
        }

        /// <summary>
        /// This property returns the ulox manufacturer and module.
        /// </summary>
        public string UbloxType
        {
            get { return deviceInfo.UbloxType; }
        }

        /// <summary>
        /// This property returns the ulprmc version of the device.
        /// </summary>
        public string UlpmcVersion
        {
            get { return deviceInfo.UlpmcVersion; }
        }

        /// <summary>
        /// This property returns the serial number of the device.
        /// </summary>
        public string SerialNumber
        {
            get { return deviceInfo.SerialNumber; }
        }

        /// <summary>
        /// This property returns the model number of the device.
        /// </summary>
        public string ModelNumber
        {
            get { return deviceInfo.ModelNumber; }
        }

        /// <summary>
        /// This property returns the original os version of the device.
        /// </summary>
        public string OriginalOsVersion
        {
            get { return deviceInfo.OriginalOsVersion; }
        }

        /// <summary>
        /// This property returns the patch os version of the device.
        /// </summary>
        public string PatchOsVersion
        {
            get { return deviceInfo.PatchOsVersion; }
        }

        /// <summary>
        /// This property returns the expansion id byte of the device.
        /// </summary>
        public UInt32 ExpansionIdByte
        {
            // This is a full 32-bit value. The window masks it with 0x01F0 and compares it with
            // UInt32.MaxValue to decide which expansion rows to show.
            get { return deviceInfo.ExpansionIdByte; }
        }

        /// <summary>
        /// This property returns the expansion id of the device.
        /// </summary>
        public string ExpansionId
        {
            // This is the text form displayed in the Expansion ID row. Row visibility uses
            // ExpansionIdByte instead.
            get { return deviceInfo.ExpansionId; }
        }

        /// <summary>
        /// This property returns the rfid region of the device.
        /// </summary>
        public string RfidRegion
        {
            get { return deviceInfo.RfidRegion; }
        }

        /// <summary>
        /// This property returns whether the M2 dll is present.
        /// </summary>
        public bool M2_DllPresent
        {
            get { return deviceInfo.M2_DLL_Present; }
        }

        /// <summary>
        /// This property returns whether the M3 dll is present.
        /// </summary>
        public bool M3_DllPresent
        {
            // The window uses this flag to choose the layout: with the dll present the PMIC rows
            // are hidden, and without it the wifi, bluetooth and battery rows are hidden.
            get { return deviceInfo.M3_DLL_Present; }
        }

        /// <summary>
        /// This property returns the keyboard version if present.
        /// </summary>
        public string KeyBoardVersion
        {
            // A null value means no keyboard version. The window then hides both keyboard cells
            // and otherwise writes the text directly.
            get { return deviceInfo.GetKeyboardVersion; }
        }

        /// <summary>
        /// This property returns whether battery 2 is present.
        /// </summary>
        public bool Battery2Present
        {
            // This is consulted only when the M3 dll is present, to decide whether the battery 2
            // row stays visible.
            get { return deviceInfo.GetBattery2Present; }
        }

        /// <summary>
        /// This property returns the battery 1 status
        /// </summary>
        public string Battery1Status
        {
            // The window timer reads this every 5 seconds. No PropertyChanged is raised for it, so
            // the binding alone shows only the first value.
            get { return deviceInfo.GetBattery1Status; }
        }

        /// <summary>
        /// This property returns the battery 2 status.
        /// </summary>
        public string Battery2Status
        {
            get { return deviceInfo.GetBattery2Status; }
        }

        /// <summary>
        /// This property returns the battery1 learn more hyperlink. 
        /// </summary>
        public string Battery1StatusLearn
        {
            // This text is the hyperlink caption. Both battery links run the same command,
            // whatever the caption says.
            get { return deviceInfo.GetBattery1LearnMore; }
        }

        /// <summary>
        /// This property returns the battery2 learn more hyperlink.
        /// </summary>
        public string Battery2StatusLearn
        {
            get { return deviceInfo.GetBattery2LearnMore; }
        }

        /// <summary>
        /// This property returns the C# command that implements the learn more hyperlink.
        /// </summary>
        public ICommand BatteryLearnMoreClicked
        {
            // The command is created on first access and the same instance is returned after that,
            // so both hyperlinks share one command object.
            get { return _batteryLearnMoreClicked ?? (_batteryLearnMoreClicked = new BatteryLearnMoreClickedCommand(this)); }
        }
    }
}
