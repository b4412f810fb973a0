/*
 * Checks how DeviceInfoViewModel shows the expansion ID and keyboard version, and how M2DeviceInfo
 * builds the RFID text, from descriptions written by Device.Describe.
 */
using M2AppDeviceInfo.ViewModels;
using Xunit;

namespace M2AppDeviceInfo.Tests
{
    /// <summary>
    /// The expansion rows and the keyboard version row, as the window reads them.
    /// </summary>
    public class ExpansionAndKeyboardTests
    {
        /// <summary>
        /// The ID shows as hex with at least two digits, so 0x0125 gives "125" and 0x5 gives "05",
        /// while ExpansionIdByte keeps the number.
        /// </summary>
        [Fact]
        public void ExpansionIdRow()
        {
            Device.Describe("expansion.id=0x0125");
            var viewModel = new DeviceInfoViewModel();

            Assert.Equal("125", viewModel.ExpansionId);
            Assert.Equal(0x0125u, viewModel.ExpansionIdByte);
        }

        /// <summary>
        /// 0xFFFFFFFF reads "None", but with no expansion line the row reads "error" and the byte
        /// is 0xFFFFFFFE.
        /// </summary>
        [Theory]
        [InlineData("expansion.id=0xFFFFFFFF", "None", 0xFFFFFFFFu)]
        [InlineData("expansion.id=0x5", "05", 0x5u)]
        [InlineData("serial=SN1", "error", 0xFFFFFFFEu)]
        public void NoExpansionAndNoExpansionDriver(string line, string expected, uint expectedByte)
        {
            Device.Describe(line);
            var viewModel = new DeviceInfoViewModel();

            Assert.Equal(expected, viewModel.ExpansionId);
            Assert.Equal(expectedByte, viewModel.ExpansionIdByte);
        }

        /// <summary>
        /// Region 2 reads "EU" on a Mesa-2 and 255 "OPEN" on a Mesa-3, other regions print as
        /// numbers, and missing lines or model 0 give empty text.
        /// </summary>
        [Theory]
        [InlineData(2, "rfid_region=2;rfid_power=30;rfid_cell_disabled=1", "EU, 30, DISABLED")]
        [InlineData(3, "rfid_region=255;rfid_power=27;rfid_cell_disabled=0", "OPEN, 27, ALLOWED")]
        [InlineData(3, "rfid_region=40;rfid_power=20;rfid_cell_disabled=0", "40, 20, ALLOWED")]
        [InlineData(3, "rfid_power=20", "")]
        [InlineData(0, "rfid_region=2;rfid_power=30;rfid_cell_disabled=1", "")]
        public void RfidRegionText(int model, string lines, string expected)
        {
            Device.Describe(lines.Split(';'));

            Assert.Equal(expected, Device.Mesa(model).RfidRegion);
        }

        /// <summary>
        /// With no keyboard.version line the row is null, not "error".
        /// </summary>
        [Theory]
        [InlineData("keyboard.version=KB 2.05", "KB 2.05")]
        [InlineData("serial=SN1", null)]
        public void KeyboardVersionRow(string line, string expected)
        {
            Device.Describe(line);

            Assert.Equal(expected, new DeviceInfoViewModel().KeyBoardVersion);
        }
    }
}
