/*
 * Checks the hardware rows M2DeviceInfo builds from a Device.Describe description on a Mesa-2 or
 * Mesa-3, as Device.Mesa chooses. The tests cover how each numeric code turns into text and which
 * fallback shows when a read fails.
 */
using Xunit;

namespace M2AppDeviceInfo.Tests
{
    /// <summary>
    /// The hardware rows and how each code is shown.
    /// </summary>
    public class HardwareTests
    {
        [Fact]
        public void Mesa2HardwareRows()
        {
            // The Mesa-2 reads the board_rev key and shows its two bytes as "02.44", while the
            // Mesa-3 test reads board.revision.
            Device.Describe("board_rev=0x0244", "pmic=A1", "ulpmc=7", "cell=0x7355", "ublox=2", "bt=3", "wifi=3");
            var info = Device.Mesa(2);

            Assert.Equal("02.44", info.BoardRev);
            Assert.Equal("A1", info.PmicVersion);
            Assert.Equal("7", info.UlpmcVersion);
            Assert.Equal("US (EM7355)", info.CellType);
            Assert.Equal("NEO-M8N", info.UbloxType);
            // Bluetooth and Wi-Fi are read on a Mesa-3 only.
            Assert.Equal("None", info.BluetoothType);
            Assert.Equal("None", info.WifiType);
        }

        [Fact]
        public void Mesa3HardwareRows()
        {
            // EC code 0x010A shows its high and low bytes in decimal, giving "1.10".
            Device.Describe("board.revision=5", "ec=0x010A", "cell=0x7455", "ublox=3", "bt=2", "wifi=4");
            var info = Device.Mesa(3);

            Assert.Equal("5", info.BoardRev);
            Assert.Equal("1.10", info.UlpmcVersion);
            Assert.Equal("US/CA/EU (EM7455)", info.CellType);
            Assert.Equal("NEO-M8T", info.UbloxType);
            Assert.Equal("Silicon Labs WT41u-E", info.BluetoothType);
            Assert.Equal("Enli ENL-R8822CE", info.WifiType);
        }

        /// <summary>
        /// 0xFFFFFFFF reads "None", while a missing line reads "error".
        /// </summary>
        [Theory]
        [InlineData("board.revision=0xFFFFFFFF", "None")]
        [InlineData("serial=SN1", "error")]
        public void Mesa3BoardRevisionWithoutOneOrWithoutItsDriver(string line, string expected)
        {
            Device.Describe(line);

            Assert.Equal(expected, Device.Mesa(3).BoardRev);
        }

        /// <summary>
        /// The code 0x7430 names a different region on each model. An unmapped code shows as four
        /// hex digits, and 0 reads "None".
        /// </summary>
        [Theory]
        [InlineData(2, "0x7430", "AS (EM7430)")]
        [InlineData(3, "0x7430", "AU (EM7430)")]
        [InlineData(2, "0x1234", "Unknown (1234)")]
        [InlineData(3, "0x00AB", "Unknown (00AB)")]
        [InlineData(3, "0", "None")]
        public void CellularCodes(int model, string code, string expected)
        {
            Device.Describe("cell=" + code);

            Assert.Equal(expected, Device.Mesa(model).CellType);
        }

        /// <summary>
        /// ublox 1 reads "Unknown" but 4 reads "error"; bt and wifi read "None" at 0 and "Unknown"
        /// when unmapped.
        /// </summary>
        [Theory]
        [InlineData("ublox=1;bt=0;wifi=0", "Unknown", "None", "None")]
        [InlineData("ublox=4;bt=9;wifi=2", "error", "Unknown", "Unknown")]
        public void UnknownAndOutOfRangeCodes(string lines, string ublox, string bluetooth, string wifi)
        {
            Device.Describe(lines.Split(';'));
            var info = Device.Mesa(3);

            Assert.Equal(ublox, info.UbloxType);
            Assert.Equal(bluetooth, info.BluetoothType);
            Assert.Equal(wifi, info.WifiType);
        }

        /// <summary>
        /// With no hardware lines, the ULPMC and u-blox rows read "error" on either model, while
        /// the cell row falls back to "None".
        /// </summary>
        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void FailedVersionCallsShowError(int model)
        {
            Device.Describe("serial=SN1");
            var info = Device.Mesa(model);

            Assert.Equal("error", info.UlpmcVersion);
            Assert.Equal("error", info.UbloxType);
            Assert.Equal("None", info.CellType);
        }
    }
}
