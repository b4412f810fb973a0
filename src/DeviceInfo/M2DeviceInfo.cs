namespace M2AppDeviceInfo.DeviceInfo
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using Microsoft.Win32;
    using Properties = M2AppDeviceInfo.Properties;

    /// <summary>
    /// Class that handles all of the devices B2B Info calls.
    /// </summary>
    public class M2DeviceInfo
    {
        /// <summary>Search for 'M2DllInfo' file.</summary>
        public bool M2_DLL_Present = System.IO.File.Exists(@"C:\Windows\System32\M2DllInfo.dll");

        /// <summary>Search for 'M3DllInfo' file.</summary>
        public bool M3_DLL_Present = System.IO.File.Exists(@"C:\Windows\System32\M3DllInfo.dll");

        /// <summary>'true' if should show "Learn More" hyperlink.</summary>
        private bool showBattery1Hyperlink;

        /// <summary>'true' if should show "Learn More" hyperlink.</summary>
        private bool showBattery2Hyperlink;

        // --
        // Enums
        // --
        #region Enums

        /// <summary>
        /// Enumeration for Mesa-2 and Mesa-3 RFID regions.
        /// </summary>
        private enum RfidRegions
        {
            /// <summary>Currently unspecified region.</summary>
            UNSPEC,

            /// <summary>Ex: Intelleflex</summary>
            NA,

            /// <summary>Ex: Impinj EU</summary>
            EU,

            /// <summary>Ex: Impinj Korea</summary>
            KR,

            /// <summary>Ex: Impinj India</summary>
            IN,

            /// <summary>Ex: Impinj Japan</summary>
            JP,

            /// <summary>Ex: Convergence PRC</summary>
            PRC, 

            /// <summary>Ex: deprecated Impinj EU</summary>
            EU2, 

            /// <summary>Ex: Impinj EU</summary>
            EU3, 

            /// <summary>Ex: Convergence Korea</summary>
            KR2, 

            /// <summary>Ex: deprecated Convergence PRC</summary>
            PRC2,

            /// <summary>Ex: Impinj Australia</summary>
            AU,

            /// <summary>Ex: Impinj New Zealand</summary>
            NZ,

            /// <summary>Ex: Convergence North America</summary>
            NA2,

            /// <summary>Ex: Impinj North America</summary>
            NA3, 

            /// <summary>No pre-region restictions.</summary>
            OPEN = 0xFF
        }
        #endregion

        // --
        // Mesa B2B calls
        // --
        #region Mesa B2B calls

        #region Constants

        /// <summary>Mesa-3 U-blox type.</summary>
        private const ushort UBLOX_TYPE_NONE = 0;

        /// <summary>Mesa-3 U-blox type.</summary>
        private const ushort UBLOX_TYPE_UNKNOWN = 1;

        /// <summary>Mesa-3 U-blox type.</summary>
        private const ushort UBLOX_TYPE_NEO_M8N = 2;

        /// <summary>Mesa-3 U-blox type.</summary>
        private const ushort UBLOX_TYPE_NEO_M8T = 3;

        /// <summary>Mesa-3 Bluetooth type.</summary>
        private const ushort BT_TYPE_NONE = 0;

        /// <summary>Mesa-3 Bluetooth type.</summary>
        private const ushort BT_TYPE_AMPAK_HS2B56 = 1;

        /// <summary>Mesa-3 Bluetooth type.</summary>
        private const ushort BT_TYPE_SL_WT41UE = 2;

        /// <summary>Mesa-3 Bluetooth type.</summary>
        private const ushort BT_TYPE_INTEL_AC9260 = 3;
        /// <summary>Mesa-3 Bluetooth type.</summary>
        private const ushort BT_TYPE_ENLI_R8822CE = 4;

        /// <summary>Mesa-3 Wi-Fi type.</summary>
        private const ushort WIFI_TYPE_NONE = 0;

        /// <summary>Mesa-3 Wi-Fi type.</summary>
        private const ushort WIFI_TYPE_AMPAK_HS2B56 = 1;

        /// <summary>Mesa-3 Wi-Fi type.</summary>
        private const ushort WIFI_TYPE_INTEL_AC9260 = 3;
        /// <summary>Mesa-3 Wi-Fi type.</summary>
        private const ushort WIFI_TYPE_ENLI_R8822CE = 4;

        /// <summary>Mesa-3 Cell type.</summary>
        private const ushort CELL_TYPE_NONE = 0;

        /// <summary>Mesa-3 Cell type.</summary>
        private const ushort CELL_TYPE_US = 0x7355;

        /// <summary>Mesa-3 Cell type.</summary>
        private const ushort CELL_TYPE_EU = 0x7305;
        
        /// <summary>Mesa-3 Cell type.</summary>
        private const ushort CELL_TYPE_7430 = 0x7430;

        /// <summary>Mesa-3 Cell type.</summary>
        private const ushort CELL_TYPE_7455 = 0x7455;

        /// <summary>Battery 1 threshold for capacity (mAh).</summary>
        private const ushort BATTERY_1_CAPACITY_THRESHOLD = 2900;

        /// <summary>Battery 2 threshold for capacity (mAh).</summary>
        private const ushort BATTERY_2_CAPACITY_THRESHOLD = 1400;
        
        /// <summary>Threshold for maximum allowed capacity difference between cells.</summary>
        private const ushort BALANCE_THRESHOLD = 200;
        #endregion

        #region Imports
        /// <summary>
        /// The two overloads of each string import bind to the same native entry point: the IntPtr
        /// form passes a null buffer so the call only reports the needed length, and the
        /// StringBuilder form fills a buffer of that length. Every string property below calls the
        /// first, then the second.
        /// </summary>
        [DllImport("M2DllInfo", EntryPoint = "GetSerialNumber", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetSerialNumber(IntPtr setToZero, ref uint pdwStrLen);

        [DllImport("M2DllInfo", EntryPoint = "GetSerialNumber", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetSerialNumber(StringBuilder pSerialNumber, ref uint pdwStrLen);

        [DllImport("M3DllInfo", EntryPoint = "GetSerialNumber", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetSerialNumber(IntPtr setToZero, ref uint pdwStrLen);

        [DllImport("M3DllInfo", EntryPoint = "GetSerialNumber", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetSerialNumber(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // --
        // Model Number
        // --
        /// <summary>
        /// Imports function 'GetModelNumber' from M2DllInfo.dll.
        /// </summary>
        /// <param name="setToZero">Set to zero to get the required string length.</param>
        /// <param name="pdwStrLen">Returns size of the string.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetModelNumber", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetModelNumber(IntPtr setToZero, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetModelNumber' from M2DllInfo.dll.
        /// </summary>
        /// <param name="pSerialNumber">buffer to store captured string.</param>
        /// <param name="pdwStrLen">size of the buffer.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetModelNumber", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetModelNumber(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // Mesa-3 model number.
        [DllImport("M3DllInfo", EntryPoint = "GetModelNumber", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetModelNumber(IntPtr setToZero, ref uint pdwStrLen);

        // Mesa-3 model number.
        [DllImport("M3DllInfo", EntryPoint = "GetModelNumber", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetModelNumber(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // --
        // Bios familly
        // --

        /// <summary>
        /// Imports function 'GetBiosFamily' from M2DllInfo.dll.
        /// </summary>
        /// <param name="setToZero">Set to zero to get the required string length.</param>
        /// <param name="pdwStrLen">Returns size of the string.</param>
        /// <returns>'true' if call successful</returns>
       [DllImport("M2DllInfo", EntryPoint = "GetBiosFamily", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetBiosFamily(IntPtr setToZero, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetBiosFamily' from M2DllInfo.dll.
        /// </summary>
        /// <param name="pSerialNumber">buffer to store captured string.</param>
        /// <param name="pdwStrLen">size of the buffer.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetBiosFamily", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetBiosFamily(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // Mesa-3 call
        [DllImport("M3DllInfo", EntryPoint = "GetBiosFamily", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetBiosFamily(IntPtr setToZero, ref uint pdwStrLen);

        // Mesa-3 call
        [DllImport("M3DllInfo", EntryPoint = "GetBiosFamily", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetBiosFamily(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // --
        // Bios version.
        // --

        /// <summary>
        /// Imports function 'GetBiosVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="setToZero">Set to zero to get the required string length.</param>
        /// <param name="pdwStrLen">Returns size of the string.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetBiosVersion", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetBiosVersion(IntPtr setToZero, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetBiosVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="pSerialNumber">buffer to store captured string.</param>
        /// <param name="pdwStrLen">size of the buffer.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetBiosVersion", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetBiosVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // Mesa-3 call
        [DllImport("M3DllInfo", EntryPoint = "GetBiosVersion", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetBiosVersion(IntPtr setToZero, ref uint pdwStrLen);

        // Mesa-3 call
        [DllImport("M3DllInfo", EntryPoint = "GetBiosVersion", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetBiosVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetPmicVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="setToZero">Set to zero to get the required string length.</param>
        /// <param name="pdwStrLen">Returns size of the string.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", CharSet = CharSet.Ansi)]
        private static extern bool GetPmicVersion(IntPtr setToZero, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetPmicVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="pSerialNumber">buffer to store captured string.</param>
        /// <param name="pdwStrLen">size of the buffer.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", CharSet = CharSet.Ansi)]
        private static extern bool GetPmicVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // --
        // Original OS version
        // --

        /// <summary>
        /// Imports function 'GetOriginalOsVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="setToZero">Set to zero to get the required string length.</param>
        /// <param name="pdwStrLen">Returns size of the string.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetOriginalOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetOriginalOsVersion(IntPtr setToZero, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetOriginalOsVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="pSerialNumber">buffer to store captured string.</param>
        /// <param name="pdwStrLen">size of the buffer.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetOriginalOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetOriginalOsVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // Mesa-3 call.
        [DllImport("M3DllInfo", EntryPoint = "GetOriginalOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetOriginalOsVersion(IntPtr setToZero, ref uint pdwStrLen);

        // Mesa-3 call.
        [DllImport("M3DllInfo", EntryPoint = "GetOriginalOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetOriginalOsVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // --
        // Patch OS version.
        // --
        /// <summary>
        /// Imports function 'GetPatchOsVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="setToZero">Set to zero to get the required string length.</param>
        /// <param name="pdwStrLen">Returns size of the string.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetPatchOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetPatchOsVersion(IntPtr setToZero, ref uint pdwStrLen);

        /// <summary>
        /// Imports function 'GetPatchOsVersion' from M2DllInfo.dll.
        /// </summary>
        /// <param name="pSerialNumber">buffer to store captured string.</param>
        /// <param name="pdwStrLen">size of the buffer.</param>
        /// <returns>'true' if call successful</returns>
        [DllImport("M2DllInfo", EntryPoint = "GetPatchOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M2_GetPatchOsVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // Mesa-3 call.
        [DllImport("M3DllInfo", EntryPoint = "GetPatchOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetPatchOsVersion(IntPtr setToZero, ref uint pdwStrLen);

        // Mesa-3 call.
        [DllImport("M3DllInfo", EntryPoint = "GetPatchOsVersion", CharSet = CharSet.Ansi)]
        private static extern bool M3_GetPatchOsVersion(StringBuilder pSerialNumber, ref uint pdwStrLen);

        // Mesa-2 call to get Board Revision
        [DllImport("M2DllInfo")]
        private static extern bool GetBoardRev(ref ushort pwBoardRev);

        // Mesa-2 call to get type of UBlock.
        [DllImport("M2DllInfo", EntryPoint = "GetUBloxDevice")]
        private static extern bool M2_GetUBloxDevice(ref ushort pwUBloxType);

        // Mesa-3 call to get type of UBlock.
        [DllImport("M3DllInfo", EntryPoint = "GetUBloxDevice")]
        private static extern bool M3_GetUBloxDevice(ref ushort pwUBloxType);

        // Mesa-3 call to get type of Wifi.
        [DllImport("M3DllInfo", EntryPoint = "GetWifiType")]
        private static extern bool M3_GetWifiType(ref ushort pwWifiType);

        // Mesa-3 call to get type of Bluetooth.
        [DllImport("M3DllInfo", EntryPoint = "GetBtType")]
        private static extern bool M3_GetBtType(ref ushort pwBtType);

        // Mesa-2 call to get type of cell.
        [DllImport("M2DllInfo", EntryPoint = "GetCellType")]
        private static extern bool M2_GetCellType(ref ushort pwCellType);

        // Mesa-3 call to get type of cell.
        [DllImport("M3DllInfo", EntryPoint = "GetCellType")]
        private static extern bool M3_GetCellType(ref ushort pwCellType);

        // Mesa-2 call to get ULPMC version.
        [DllImport("M2DllInfo")]
        private static extern bool GetUlpmcVersion(ref byte pUlpmcVersion);

        // Mesa-3 call to get EC version.
        [DllImport("M3DllInfo")]
        private static extern bool GetEcVersion(ref ushort pwEcVersion);

        // Mesa-2 imports.
        [DllImport("M2DllInfo")]
        private static extern bool GetMesa2RfidRegion(ref RfidRegions pdwRegion, ref int pdwMaxPowerLevel, ref bool pDisableCellular);

        // Mesa-3 imports.
        [DllImport("M3DllInfo", EntryPoint = "GetRfidRegion")]
        private static extern bool GetMesa3RfidRegion(ref RfidRegions pdwRegion, ref int pdwMaxPowerLevel, ref bool pDisableCellular);

        #endregion

        /// <summary>
        /// Gets the main board's Bios. (Ex: "Z51R2" )
        /// </summary>
        /// <returns>String containing the Bios.</returns>
        public string BiosFamily
        {
            get
            {   
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();
                
                // Mesa-2
                if (M2_DLL_Present)
                {
                    // The Mesa-2 library is checked first. When both libraries exist, only the
                    // Mesa-2 one is used and the Mesa-3 branch is never reached.
                    if (true == (M2_GetBiosFamily(IntPtr.Zero, ref strLen)))
                    {
                        // Capacity is taken from the length reported by the first call, so the
                        // buffer is large enough for the second call to fill it.
                        strBldr.Capacity = (int)strLen;

                        if (true == M2_GetBiosFamily(strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    if (M3_GetBiosFamily(IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;

                        if (M3_GetBiosFamily(strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }     
                return Properties.Resources.StringError;
            }
        }


        /// <summary>
        /// Gets the main board's Bios Version. (Ex: 101 )
        /// </summary>
        /// <returns>String containing the Bios Version.</returns>
        public string BiosVersion
        {
            get
            {
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (true == (M2_GetBiosVersion(IntPtr.Zero, ref strLen)))
                    {
                        strBldr.Capacity = (int)strLen;

                        if (true == M2_GetBiosVersion(strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    if (M3_GetBiosVersion(IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;

                        if (M3_GetBiosVersion(strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                return Properties.Resources.StringError;
            }
        }


        /// <summary>
        /// Gets the motherboard PMIC version.  ("AA" = "A1", for example)
        /// </summary>
        /// <returns>'String' containing the version, or error string if not.</returns>
        public string PmicVersion
        {
            get
            {
                bool retVal = false;
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();

                // The PMIC import has no presence check, so a missing library or entry point
                // raises an exception. The catch turns that into the error string.
                try
                {
                    // Get the length of the buffer.
                    if (true == (GetPmicVersion(IntPtr.Zero, ref strLen)))
                    {
                        strBldr.Capacity = (int)strLen;

                        // Get the version
                        if (true == GetPmicVersion(strBldr, ref strLen))
                        {
                            retVal = true;
                        }
                    }
                }
                catch
                {
                }

                if (true == retVal)
                {
                    return strBldr.ToString();
                }
                else
                {
                    return Properties.Resources.StringError;
                }
            }
        }


        /// <summary>
        /// Gets the board revision (Ex: Rev 02.44)
        /// </summary>
        /// <returns>String containing the version of the board or error if not.</returns>
        public string BoardRev
        {
            get
            {
                // Mesa-2
                if (M2_DLL_Present)
                {
                    ushort boardRev = 0;

                    if (GetBoardRev(ref boardRev))
                    {
                        // The high byte and low byte are each shown as two hex digits. For
                        // example, 0x0244 becomes "02.44".
                        return (boardRev >> 8).ToString("X2") + "." + (boardRev & 0xFF).ToString("X2");
                    }
                }
                else if (M3_DLL_Present)
                {
                    uint nRevision;
                    DriverAccess Dlls = new DriverAccess();

                    if (!Dlls.OpenBoardIdDriver())
                    {
                        Dlls.CloseDrivers();
                        return Properties.Resources.StringError;
                    }

                    nRevision = Dlls.GetMesa3BoardRev();
                    Dlls.CloseDrivers();
                    // A revision of 0xFFFFFFFF means the board reports none, so it is shown as
                    // "None" rather than as a number.
                    if (0xFFFFFFFF == nRevision)
                    {
                        // Ex: Backxx10 tablet
                        return Properties.Resources.StringNone;
                    }
                    return nRevision.ToString();
                }

                return Properties.Resources.StringError;
            }
        }


        /// <summary>
        /// Gets the Bluetooth module type.
        /// </summary>
        /// <returns>String containing the Bluetooth type or error if not.</returns>
        public string BluetoothType
        {
            get
            {
                ushort btType = 0;

                // Only Mesa-3 supported
                if (M3_DLL_Present)
                {
                    try
                    {
                        // If the call fails without throwing, the switch is skipped and the method
                        // falls through to the "None" result below.
                        if (M3_GetBtType(ref btType))
                        {
                            switch (btType)
                            {
                                case BT_TYPE_NONE:
                                    return Properties.Resources.StringNone;
                                case BT_TYPE_AMPAK_HS2B56:
                                    return "Ampak HS2B56";
                                case BT_TYPE_SL_WT41UE:
                                    return "Silicon Labs WT41u-E";
                                case BT_TYPE_INTEL_AC9260:
                                    return "Intel AC9260";
                                case BT_TYPE_ENLI_R8822CE:
                                    return "Enli ENL-R8822CE";
                                default:
                                    return Properties.Resources.StringUnknown;
                            }
                        }
                    }
                    catch
                    {
                        return Properties.Resources.StringError;
                    }
                }
                return Properties.Resources.StringNone;
            }
        }


        public string WifiType
        {
            get
            {
                ushort wifiType = 0;

                // Only Mesa-3 supported
                if (M3_DLL_Present)
                {
                    try
                    {
                        if (M3_GetWifiType(ref wifiType))
                        {
                            switch (wifiType)
                            {
                                case WIFI_TYPE_NONE:
                                    return Properties.Resources.StringNone;
                                case WIFI_TYPE_AMPAK_HS2B56:
                                    return "Ampak HS2B56";
                                case WIFI_TYPE_INTEL_AC9260:
                                    return "Intel AC9260";
                                case WIFI_TYPE_ENLI_R8822CE:
                                    return "Enli ENL-R8822CE";
                                default:
                                    return Properties.Resources.StringUnknown;
                            }
                        }
                    }
                    catch
                    {
                        return Properties.Resources.StringError;
                    }
                }
                return Properties.Resources.StringNone;
            }
        }


        public string CellType
        {
            get
            {
                ushort cellType = 0;

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (M2_GetCellType(ref cellType))
                    {
                        switch (cellType)
                        {
                            case CELL_TYPE_NONE:
                                return Properties.Resources.StringNone;
                            case CELL_TYPE_US:
                                return "US (EM7355)";
                            case CELL_TYPE_EU:
                                return "EU (EM7305)";
                            case CELL_TYPE_7430:
                                return "AS (EM7430)";
                            default:
                                // Unrecognised codes are shown with their raw value as four hex
                                // digits, so new modem types can still be identified.
                                return Properties.Resources.StringUnknown + " (" + cellType.ToString("X4") + ")";
                        }
                    }
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    if (M3_GetCellType(ref cellType))
                    {
                        switch (cellType)
                        {
                            case CELL_TYPE_NONE:
                                return Properties.Resources.StringNone;
                            // Mesa-3 uses its own mapping here: code 0x7430 is labelled AU, while
                            // on Mesa-2 the same code is labelled AS.
                            case CELL_TYPE_7455:
                                return "US/CA/EU (EM7455)";
                            case CELL_TYPE_7430:
                                return "AU (EM7430)";
                            default:
                                return Properties.Resources.StringUnknown + " (" + cellType.ToString("X4") + ")";
                        }
                    }
                }
                return Properties.Resources.StringNone;
            }
        }

        public string UbloxType
        {
            get
            {
                ushort ubloxType = 0;

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (M2_GetUBloxDevice(ref ubloxType))
                    {
                        switch (ubloxType)
                        {
                            case UBLOX_TYPE_NONE:
                                return Properties.Resources.StringNone;
                            case UBLOX_TYPE_UNKNOWN:
                                return Properties.Resources.StringUnknown;
                            case UBLOX_TYPE_NEO_M8N:
                                return "NEO-M8N";
                            case UBLOX_TYPE_NEO_M8T:
                                return "NEO-M8T";
                            // Any code above the known range is reported as an error rather than
                            // as unknown, since UBLOX_TYPE_UNKNOWN already has its own meaning.
                            default:
                                return Properties.Resources.StringError;
                        }
                    }
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    if (M3_GetUBloxDevice(ref ubloxType))
                    {
                        switch (ubloxType)
                        {
                            case UBLOX_TYPE_NONE:
                                return Properties.Resources.StringNone;
                            case UBLOX_TYPE_UNKNOWN:
                                return Properties.Resources.StringUnknown;
                            case UBLOX_TYPE_NEO_M8N:
                                return "NEO-M8N";
                            case UBLOX_TYPE_NEO_M8T:
                                return "NEO-M8T";
                            default:
                                return Properties.Resources.StringError;
                        }
                    }
                }
                return Properties.Resources.StringError;
            }
        }


        /// <summary>
        /// Gets the current version of the system power on firmware.
        /// </summary>
        /// <returns>String containing the version number or error string.</returns>
        public string UlpmcVersion
        {
            get
            {
                // Mesa-2
                if (M2_DLL_Present)
                {
                    byte nVersion = 0;
                    if (GetUlpmcVersion(
                        ref nVersion))
                    {
                        return nVersion.ToString();
                    }
                    return Properties.Resources.StringError;
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    ushort wVersion = 0;
                    if (GetEcVersion(
                        ref wVersion))
                    {
                        // The high byte is shown as a decimal number and the low byte as two
                        // decimal digits. For example, 0x010A becomes "1.10".
                        return (wVersion >> 8).ToString() + "." + (wVersion & 0xFF).ToString("D2");
                    }
                    return Properties.Resources.StringError;
                }
                return Properties.Resources.StringError;
            }
        }

        /// <summary>
        /// Gets the serial number of the current device.
        /// </summary>       
        public string SerialNumber
        {
            get
            {
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (M2_GetSerialNumber(IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;

                        // A device that has no serial number can report the literal text
                        // "Unknown"; that case is shown as the not-set string instead.
                        if (M2_GetSerialNumber(strBldr, ref strLen) && (strBldr.ToString() != "Unknown"))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    if (M3_GetSerialNumber(IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;

                        if (M3_GetSerialNumber(strBldr, ref strLen) && (strBldr.ToString() != "Unknown"))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                return Properties.Resources.StringNotSet;
            }
        }

        /// <summary>
        /// Gets the model number of the current device.
        /// </summary>       
        public string ModelNumber
        {
            get
            {
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (M2_GetModelNumber(IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;

                        // The literal "Unknown" reply means no model number is stored, so it is
                        // shown as not set.
                        if (M2_GetModelNumber(strBldr, ref strLen) && (strBldr.ToString() != "Unknown") )
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                // Mesa-3
                else if (M3_DLL_Present)
                {
                    if (M3_GetModelNumber(IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;

                        if (M3_GetModelNumber(strBldr, ref strLen) && (strBldr.ToString() != "Unknown"))
                        {
                            return strBldr.ToString();
                        }
                    }
                }

                return Properties.Resources.StringNotSet;
            }
        }



        /// <summary>
        /// Gets the original OS version of the current device.
        /// </summary>
        /// <returns>String containing the version or error string.</returns>
        public string OriginalOsVersion
        {
            get
            {
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (true == (M2_GetOriginalOsVersion(
                        IntPtr.Zero, ref strLen)))
                    {
                        strBldr.Capacity = (int)strLen;
                        if (true == M2_GetOriginalOsVersion(
                            strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                else if (M3_DLL_Present)
                {
                    if (M3_GetOriginalOsVersion(
                        IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;
                        if (M3_GetOriginalOsVersion(
                            strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                return Properties.Resources.StringError;
            }
        }



        /// <summary>
        /// Gets the patch version of the current device.
        /// </summary>
        /// <returns>String containing the version or "None".</returns>
        public string PatchOsVersion
        {
            get
            {
                uint strLen = 0;
                StringBuilder strBldr = new StringBuilder();

                // Mesa-2
                if (M2_DLL_Present)
                {
                    if (true == (M2_GetPatchOsVersion(
                        IntPtr.Zero, ref strLen)))
                    {
                        strBldr.Capacity = (int)strLen;
                        if (true == M2_GetPatchOsVersion(
                            strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                // Mesa-3;
                else if (M3_DLL_Present)
                {
                    if (M3_GetPatchOsVersion(
                        IntPtr.Zero, ref strLen))
                    {
                        strBldr.Capacity = (int)strLen;
                        if (M3_GetPatchOsVersion(
                            strBldr, ref strLen))
                        {
                            return strBldr.ToString();
                        }
                    }
                }
                return Properties.Resources.StringNone;
            }
        }

 
        /// <summary>
        /// Gets the Expansion ID of the current device.
        /// </summary>
        /// <returns>The raw expansion ID value.</returns>
        public uint ExpansionIdByte
        {
            get
            {
               uint Result;
               DriverAccess Dlls = new DriverAccess();

               if (!Dlls.OpenExpandIdDriver())
               {
                   Dlls.CloseDrivers();
                   // 0xFFFFFFFE is returned when the driver cannot be opened. It stays apart from
                   // 0xFFFFFFFF, which ExpansionId treats as "no expansion".
                   return 0xFFFFFFFE;
               }

               Result = Dlls.GetExpansionID();
               Dlls.CloseDrivers();
               return Result;
           }
        }

 
        /// <summary>
        /// Gets the Expansion ID of the current device.
        /// </summary>
        /// <returns>String containing the expansion ID.</returns>
        public string ExpansionId
        {
            get
            {
                uint Result;
                DriverAccess Dlls = new DriverAccess();

                if (!Dlls.OpenExpandIdDriver())
                {
                    Dlls.CloseDrivers();
                    return Properties.Resources.StringError;
                }

                Result = Dlls.GetExpansionID();
                Dlls.CloseDrivers();
                // 0xFFFFFFFF means no expansion is fitted. Any other value is formatted as hex
                // with at least two digits.
                if (0xFFFFFFFF == Result)
                {
                    return Properties.Resources.StringNone;
                }
                return Result.ToString("X2");
            }
        }



        /// <summary>
        /// Gets the RFID radio region of the current device.
        /// </summary>
        /// <returns>String containing the region, or empty if not available.</returns>
        public string RfidRegion
        {
            get
            {
                RfidRegions rRegion = RfidRegions.UNSPEC;
                int maxPwrLvl = 0;
                bool cellRadioDisabled = false;

                if (M2_DLL_Present)
                {
                    if (GetMesa2RfidRegion(ref rRegion, ref maxPwrLvl, ref cellRadioDisabled))
                    {
                        // The result is the region name, the maximum power level, and whether the
                        // cell radio is allowed, separated by commas. A region value outside the
                        // enum is printed as its number by Enum.ToString.
                        return rRegion.ToString() + ", " + maxPwrLvl.ToString() + ", " + (cellRadioDisabled ? Properties.Resources.StringCellDisabled : Properties.Resources.StringCellAllowed);
                    }
                }
                
                else if (M3_DLL_Present)
                {
                    if (GetMesa3RfidRegion(ref rRegion, ref maxPwrLvl, ref cellRadioDisabled))
                    {
                        return rRegion.ToString() + ", " + maxPwrLvl.ToString() + ", " + (cellRadioDisabled ? Properties.Resources.StringCellDisabled : Properties.Resources.StringCellAllowed);
                    }
                }
                         
                // An empty string means neither library is present or the call failed.
                return "";
            }
        }

        /// <summary>
        /// Gets the keyboard version
        /// </summary>
        /// <returns>String containing the version number.</returns>
        public string GetKeyboardVersion
        {
            get
            {
                DriverAccess Dlls = new DriverAccess();
                return Dlls.GetKeyboardVersion();
            }
        }

        /// <summary>
        /// Gets the first battery status.
        /// </summary>
        /// <returns>String containing the battery status.</returns>
        public string GetBattery1Status
        {
            get
            {
                // Reading this property also sets showBattery1Hyperlink as a side effect.
                // GetBattery1LearnMore reflects only the most recent read of this status, so the
                // status must be read before the Learn More text.
                return GetBatteryStatus(true, out showBattery1Hyperlink);
            }
        }

        /// <summary>
        /// Gets the second battery status.
        /// </summary>
        /// <returns>String containing the battery status.</returns>
        public string GetBattery2Status
        {
            get
            {
                // Reading this property also sets showBattery2Hyperlink. Read it before
                // GetBattery2LearnMore, or the link state comes from an earlier read.
                return GetBatteryStatus(false, out showBattery2Hyperlink);
            }
        }

        /// <summary>
        /// Determines the string to be written to the Learn More field. 
        /// Could be an empty stirng for no hyperlink
        /// </summary>
        public string GetBattery1LearnMore
        {
            get
            {
                if (showBattery1Hyperlink)
                {
                    return Properties.Resources.StringLearnMore;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Determines the string to be written to the Learn More field. 
        /// Could be an empty stirng for no hyperlink
        /// </summary>
        public string GetBattery2LearnMore
        {
            get
            {
                if (showBattery2Hyperlink)
                {
                    return Properties.Resources.StringLearnMore;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public bool GetBattery2Present
        {
            get
            {
                bool retVal;
                DriverAccess Dlls = new DriverAccess();

                // The driver is not closed when opening fails; in that case the method just
                // returns false.
                if (!Dlls.OpenBatteryDriver())
                {
                    return false;
                }

                retVal = Dlls.GetBatteryPresent(false);
                Dlls.CloseDrivers();
                return retVal;
            }
        }

        /// <summary>
        /// Gets the battery status based on the input battery number
        /// updated to inlcude learn more link determination info
        /// </summary>
        /// <param name="TargetBattery"> = true for battery 1, = false for battery 2</param>
        /// <param name="showLearnMore"> = true if a learn more hyperlink should be shown</param>
        /// <returns>String containing the battery status.</returns>
        internal string GetBatteryStatus(bool TargetBattery, out bool showLearnMore)
        {
            string tempBatteryStatus = "";
            showLearnMore = false;
            DriverAccess Dlls = new DriverAccess();

            // If the battery driver cannot be opened, the method returns the error string at once,
            // before any reading is taken.
            if (!Dlls.OpenBatteryDriver())
            {
                return Properties.Resources.StringError;
            }

            if (!Dlls.GetBatteryPresent(TargetBattery))
            {
                tempBatteryStatus = Properties.Resources.StringNotPresent;
            }
            else
            {
                ushort tempCurrentCapacity = Dlls.GetBatteryRemainingCapacity(TargetBattery);
                ushort tempFullCapacity = Dlls.GetBatteryFullCapacity(TargetBattery);
                bool tempOkToCharge = Dlls.GetBatteryOkToCharge(TargetBattery);
                bool tempOkToDischarg = Dlls.GetBatteryOkToDischarge(TargetBattery);
                ushort tempCell1 = Dlls.GetBatteryVoltageCell1(TargetBattery);
                ushort tempCell2 = Dlls.GetBatteryVoltageCell2(TargetBattery);
                // The spread between the two cell voltages drives the balance check below. For
                // example, cells at 4100 and 3850 give a spread of 250, which is above the
                // threshold of 200 and marks the pack as unbalanced.
                ushort tempMaxCellVolt = (tempCell1 >= tempCell2 ? tempCell1 : tempCell2);
                ushort tempMinCellVolt = (tempCell1 <= tempCell2 ? tempCell1 : tempCell2);

                // If was in charging mode (ZBK was set) and still not charging
                if (!tempOkToCharge && (tempCurrentCapacity < tempFullCapacity))
                {
                    short Temperature = Dlls.GetBatteryTemperature(TargetBattery);
                    // The temperature is compared in tenths of a degree, so 45.0 * 10 is 450 and
                    // 0.0 * 10 is 0. A reading of 450 or more is reported as too hot to charge,
                    // and a reading of 0 or below as too cold to charge. Only a reading between
                    // those limits is treated as a charging error and shows the Learn More link.
                    if (Temperature >= 45.0 * 10)
                        tempBatteryStatus += (Properties.Resources.StringTooHotToCharge + ", ");
                    else if (Temperature <= 0.0 * 10)
                        tempBatteryStatus += (Properties.Resources.StringTooColdToCharge + ", ");
                    else
                    {
                        tempBatteryStatus += (Properties.Resources.StringChargingError + ", ");
                        showLearnMore = true;
                    }
                }

                // Check drain
                if (!tempOkToDischarg)
                    tempBatteryStatus = (tempBatteryStatus + Properties.Resources.StringCompletelyDischarged + ", ");

                // Check capacity - higher than specified as threshold means it can still be used
                ushort tempThresholdCapacity = TargetBattery ? BATTERY_1_CAPACITY_THRESHOLD : BATTERY_2_CAPACITY_THRESHOLD;
                // The thresholds differ per pack: 2900 mAh for battery 1 and 1400 mAh for battery
                // 2. A pack whose full capacity is below its threshold is flagged and shows the
                // Learn More link.
                if (tempFullCapacity < tempThresholdCapacity)
                {
                    tempBatteryStatus = (tempBatteryStatus + Properties.Resources.StringReducedCapacity + ", ");
                    showLearnMore = true;
                }

                // Check balance - higher than specified as threshold means batteries are unbalanceds
                if ((tempMaxCellVolt - tempMinCellVolt) > BALANCE_THRESHOLD)
                {
                    tempBatteryStatus = (tempBatteryStatus + Properties.Resources.StringUnbalanced + ", ");
                    showLearnMore = true;
                }

                // Result
                if (tempBatteryStatus.Length > 2)
                {
                    // Remove last separator (", ")
                    tempBatteryStatus = tempBatteryStatus.Remove(tempBatteryStatus.Length - 2);
                }
                else
                {
                    tempBatteryStatus = Properties.Resources.StringNormal;
                }

                // Battery internal firmware version
                tempBatteryStatus = tempBatteryStatus + " (" + Dlls.GetBatteryVersion(TargetBattery).ToString("X2") + ")";
            }

            // The driver is closed on both the "not present" path and the normal path, but not on
            // the early error return above.
            Dlls.CloseDrivers();
            return tempBatteryStatus;
        }
        #endregion

    }
}
