namespace M2AppDeviceInfo.DeviceInfo
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Class that opens the device's board ID, expansion ID, keyboard and battery drivers and
    /// reads their values with DeviceIoControl.
    /// </summary>
    public class DriverAccess
    {
        #region Constants

        // The device names and control codes are declared here once, and the device stand-in in
        // stubs/ answers the same ones.

        /// <summary>Board ID driver (Mesa-3 board revision).</summary>
        private const string BOARD_ID_DEVICE = @"\\.\BoardIdDriver";

        /// <summary>Expansion ID driver.</summary>
        private const string EXPANSION_ID_DEVICE = @"\\.\ExpansionIdDriver";

        /// <summary>Keyboard driver.</summary>
        private const string KEYBOARD_DEVICE = @"\\.\KeyboardDriver";

        /// <summary>Battery driver.</summary>
        private const string BATTERY_DEVICE = @"\\.\BatteryDriver";

        private const uint IOCTL_GET_BOARD_REV = 0x222000;
        private const uint IOCTL_GET_EXPANSION_ID = 0x222004;
        private const uint IOCTL_GET_KEYBOARD_VERSION = 0x222008;

        // Battery requests take the battery number (1 or 2) as a 4-byte input.
        private const uint IOCTL_BATTERY_PRESENT = 0x22200C;
        private const uint IOCTL_BATTERY_REMAINING_CAPACITY = 0x222010;
        private const uint IOCTL_BATTERY_FULL_CAPACITY = 0x222014;
        private const uint IOCTL_BATTERY_OK_TO_CHARGE = 0x222018;
        private const uint IOCTL_BATTERY_OK_TO_DISCHARGE = 0x22201C;
        private const uint IOCTL_BATTERY_VOLTAGE_CELL1 = 0x222020;
        private const uint IOCTL_BATTERY_VOLTAGE_CELL2 = 0x222024;
        private const uint IOCTL_BATTERY_TEMPERATURE = 0x222028;
        private const uint IOCTL_BATTERY_VERSION = 0x22202C;

        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ_WRITE = 0x00000003;
        private const uint OPEN_EXISTING = 3;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        #endregion

        /// <summary>Handles opened by this instance; INVALID_HANDLE_VALUE when not open.</summary>
        private IntPtr boardIdHandle = INVALID_HANDLE_VALUE;
        private IntPtr expansionIdHandle = INVALID_HANDLE_VALUE;
        private IntPtr batteryHandle = INVALID_HANDLE_VALUE;

        #region Imports
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, byte[] lpInBuffer, uint nInBufferSize,
            byte[] lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);
        #endregion

        /// <summary>
        /// Opens a driver by its device name.
        /// </summary>
        /// <returns>The handle, or INVALID_HANDLE_VALUE if the driver can't be opened.</returns>
        private static IntPtr Open(string deviceName)
        {
            return CreateFile(deviceName, GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ_WRITE,
                IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
        }

        /// <summary>
        /// Sends one request to an open driver.
        /// </summary>
        /// <param name="input">request input, or null.</param>
        /// <param name="size">size of the expected answer in bytes.</param>
        /// <returns>The answer, or null if the request failed.</returns>
        private static byte[] Read(IntPtr handle, uint controlCode, byte[] input, int size)
        {
            byte[] output = new byte[size];
            uint returned;

            if (handle == INVALID_HANDLE_VALUE ||
                !DeviceIoControl(handle, controlCode, input, input == null ? 0 : (uint)input.Length,
                    output, (uint)size, out returned, IntPtr.Zero))
            {
                return null;
            }
            return output;
        }

        /// <summary>
        /// Reads one value of battery 1 (true) or battery 2 (false), zero-filled if the request fails.
        /// </summary>
        private byte[] ReadBattery(uint controlCode, bool battery1, int size)
        {
            return Read(batteryHandle, controlCode, BitConverter.GetBytes(battery1 ? 1u : 2u), size) ?? new byte[size];
        }

        /// <summary>
        /// Opens the board ID driver.
        /// </summary>
        /// <returns>'true' if opened.</returns>
        public bool OpenBoardIdDriver()
        {
            boardIdHandle = Open(BOARD_ID_DEVICE);
            return boardIdHandle != INVALID_HANDLE_VALUE;
        }

        /// <summary>
        /// Gets the Mesa-3 board revision.
        /// </summary>
        /// <returns>The revision, or 0xFFFFFFFF if the board reports none.</returns>
        public uint GetMesa3BoardRev()
        {
            byte[] answer = Read(boardIdHandle, IOCTL_GET_BOARD_REV, null, 4);
            return answer == null ? 0xFFFFFFFF : BitConverter.ToUInt32(answer, 0);
        }

        /// <summary>
        /// Opens the expansion ID driver.
        /// </summary>
        /// <returns>'true' if opened.</returns>
        public bool OpenExpandIdDriver()
        {
            expansionIdHandle = Open(EXPANSION_ID_DEVICE);
            return expansionIdHandle != INVALID_HANDLE_VALUE;
        }

        /// <summary>
        /// Gets the expansion ID.
        /// </summary>
        /// <returns>The ID, or 0xFFFFFFFF if no expansion is fitted.</returns>
        public uint GetExpansionID()
        {
            byte[] answer = Read(expansionIdHandle, IOCTL_GET_EXPANSION_ID, null, 4);
            return answer == null ? 0xFFFFFFFF : BitConverter.ToUInt32(answer, 0);
        }

        /// <summary>
        /// Gets the keyboard version. Opens and closes the keyboard driver itself.
        /// </summary>
        /// <returns>The version, or null if there is no keyboard.</returns>
        public string GetKeyboardVersion()
        {
            IntPtr handle = Open(KEYBOARD_DEVICE);
            if (handle == INVALID_HANDLE_VALUE)
            {
                return null;
            }

            byte[] answer = Read(handle, IOCTL_GET_KEYBOARD_VERSION, null, 64);
            CloseHandle(handle);
            return answer == null ? null : Encoding.ASCII.GetString(answer).TrimEnd('\0');
        }

        /// <summary>
        /// Opens the battery driver.
        /// </summary>
        /// <returns>'true' if opened.</returns>
        public bool OpenBatteryDriver()
        {
            batteryHandle = Open(BATTERY_DEVICE);
            return batteryHandle != INVALID_HANDLE_VALUE;
        }

        /// <summary>'true' if the battery is present.</summary>
        public bool GetBatteryPresent(bool battery1)
        {
            return BitConverter.ToInt32(ReadBattery(IOCTL_BATTERY_PRESENT, battery1, 4), 0) != 0;
        }

        /// <summary>Remaining capacity (mAh).</summary>
        public ushort GetBatteryRemainingCapacity(bool battery1)
        {
            return BitConverter.ToUInt16(ReadBattery(IOCTL_BATTERY_REMAINING_CAPACITY, battery1, 2), 0);
        }

        /// <summary>Full charge capacity (mAh).</summary>
        public ushort GetBatteryFullCapacity(bool battery1)
        {
            return BitConverter.ToUInt16(ReadBattery(IOCTL_BATTERY_FULL_CAPACITY, battery1, 2), 0);
        }

        /// <summary>'true' if the battery may be charged.</summary>
        public bool GetBatteryOkToCharge(bool battery1)
        {
            return BitConverter.ToInt32(ReadBattery(IOCTL_BATTERY_OK_TO_CHARGE, battery1, 4), 0) != 0;
        }

        /// <summary>'true' if the battery may be discharged.</summary>
        public bool GetBatteryOkToDischarge(bool battery1)
        {
            return BitConverter.ToInt32(ReadBattery(IOCTL_BATTERY_OK_TO_DISCHARGE, battery1, 4), 0) != 0;
        }

        /// <summary>Voltage of cell 1 (mV).</summary>
        public ushort GetBatteryVoltageCell1(bool battery1)
        {
            return BitConverter.ToUInt16(ReadBattery(IOCTL_BATTERY_VOLTAGE_CELL1, battery1, 2), 0);
        }

        /// <summary>Voltage of cell 2 (mV).</summary>
        public ushort GetBatteryVoltageCell2(bool battery1)
        {
            return BitConverter.ToUInt16(ReadBattery(IOCTL_BATTERY_VOLTAGE_CELL2, battery1, 2), 0);
        }

        /// <summary>Temperature in tenths of a degree Celsius.</summary>
        public short GetBatteryTemperature(bool battery1)
        {
            return BitConverter.ToInt16(ReadBattery(IOCTL_BATTERY_TEMPERATURE, battery1, 2), 0);
        }

        /// <summary>Battery internal firmware version.</summary>
        public ushort GetBatteryVersion(bool battery1)
        {
            return BitConverter.ToUInt16(ReadBattery(IOCTL_BATTERY_VERSION, battery1, 2), 0);
        }

        /// <summary>
        /// Closes every driver that this instance opened.
        /// </summary>
        public void CloseDrivers()
        {
            foreach (IntPtr handle in new[] { boardIdHandle, expansionIdHandle, batteryHandle })
            {
                if (handle != INVALID_HANDLE_VALUE)
                {
                    CloseHandle(handle);
                }
            }
            boardIdHandle = expansionIdHandle = batteryHandle = INVALID_HANDLE_VALUE;
        }
    }
}
