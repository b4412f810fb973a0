/*
 * Checks the battery status text and its "Learn more." link on DeviceInfoViewModel against
 * descriptions written by Device.Describe. Each test starts from the Healthy lines, optionally
 * with ';'-separated overrides, then reads the status, link and presence properties. A later
 * Describe call changes what an already built instance reports, so its properties are read again
 * on each get.
 */
using M2AppDeviceInfo.ViewModels;
using Xunit;

namespace M2AppDeviceInfo.Tests
{
    /// <summary>
    /// The battery status rows and their "Learn more." link, read as the window's timer reads them.
    /// </summary>
    public class BatteryTests
    {
        /// <summary>
        /// Both batteries are full, able to charge and discharge, with equal cells at 25.0 °C,
        /// since temperature is in tenths of a degree.
        /// </summary>
        private static readonly string[] Healthy =
        {
            "battery1.present=1", "battery1.remaining=3000", "battery1.full=3000", "battery1.ok_to_charge=1",
            "battery1.ok_to_discharge=1", "battery1.cell1=4000", "battery1.cell2=4000", "battery1.temperature=250",
            "battery1.version=0x1A",
            "battery2.present=1", "battery2.remaining=1500", "battery2.full=1500", "battery2.ok_to_charge=1",
            "battery2.ok_to_discharge=1", "battery2.cell1=4000", "battery2.cell2=4000", "battery2.temperature=250",
            "battery2.version=0x0B",
        };

        [Fact]
        public void BatteryStatusRows()
        {
            Device.Describe(Healthy);
            var viewModel = new DeviceInfoViewModel();

            // The version key shows in parentheses as hex digits, so 0x1A gives "(1A)".
            Assert.Equal("Normal (1A)", viewModel.Battery1Status);
            Assert.Equal("", viewModel.Battery1StatusLearn);
            Assert.Equal("Normal (0B)", viewModel.Battery2Status);
            Assert.Equal("", viewModel.Battery2StatusLearn);
            Assert.True(viewModel.Battery2Present);
        }

        /// <summary>
        /// Traced from these cases, being unable to charge reads "Normal" while remaining equals
        /// full (3000) and "Not charging" at 2000. Temperature 450 or more turns that into "Too
        /// Hot" and 0 or less into "Too Cold". A full capacity below 2900 reads "Reduced Capacity",
        /// and cells 201 mV apart read "Unbalanced" where 200 mV do not. Faults join with ", "
        /// before the version, and the link shows only when the text holds Not charging, Reduced
        /// Capacity or Unbalanced.
        /// </summary>
        [Theory]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000", "Not charging (1A)", "Learn more.")]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000;battery1.temperature=449", "Not charging (1A)", "Learn more.")]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000;battery1.temperature=450", "Too Hot to Charge (1A)", "")]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000;battery1.temperature=0", "Too Cold to Charge (1A)", "")]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000;battery1.temperature=-50", "Too Cold to Charge (1A)", "")]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000;battery1.temperature=1", "Not charging (1A)", "Learn more.")]
        [InlineData("battery1.ok_to_charge=0", "Normal (1A)", "")]
        [InlineData("battery1.ok_to_discharge=0", "Abnormal (1A)", "")]
        [InlineData("battery1.full=2899;battery1.remaining=2899", "Reduced Capacity (1A)", "Learn more.")]
        [InlineData("battery1.full=2900;battery1.remaining=2900", "Normal (1A)", "")]
        [InlineData("battery1.cell1=4100;battery1.cell2=3899", "Unbalanced (1A)", "Learn more.")]
        [InlineData("battery1.cell1=3800;battery1.cell2=4001", "Unbalanced (1A)", "Learn more.")]
        [InlineData("battery1.cell1=4100;battery1.cell2=3900", "Normal (1A)", "")]
        [InlineData("battery1.ok_to_charge=0;battery1.remaining=2000;battery1.ok_to_discharge=0;battery1.full=2800;battery1.cell2=3700",
            "Not charging, Abnormal, Reduced Capacity, Unbalanced (1A)", "Learn more.")]
        [InlineData("battery1.ok_to_discharge=0;battery1.temperature=500;battery1.ok_to_charge=0;battery1.remaining=10",
            "Too Hot to Charge, Abnormal (1A)", "")]
        [InlineData("battery1.present=0", "Not Present", "")]
        public void Battery1StatusRules(string overrides, string status, string learnMore)
        {
            Device.Describe(Healthy, overrides);
            var viewModel = new DeviceInfoViewModel();

            Assert.Equal(status, viewModel.Battery1Status);
            Assert.Equal(learnMore, viewModel.Battery1StatusLearn);
        }

        /// <summary>
        /// Against battery 2's 1500 baseline, 1399 reads as reduced and 1400 as normal, and a
        /// missing battery 2 also clears Battery2Present.
        /// </summary>
        [Theory]
        [InlineData("battery2.full=1399;battery2.remaining=1399", "Reduced Capacity (0B)", "Learn more.", true)]
        [InlineData("battery2.full=1400;battery2.remaining=1400", "Normal (0B)", "", true)]
        [InlineData("battery2.present=0", "Not Present", "", false)]
        public void Battery2StatusRules(string overrides, string status, string learnMore, bool present)
        {
            Device.Describe(Healthy, overrides);
            var viewModel = new DeviceInfoViewModel();

            Assert.Equal(status, viewModel.Battery2Status);
            Assert.Equal(learnMore, viewModel.Battery2StatusLearn);
            Assert.Equal(present, viewModel.Battery2Present);
        }

        [Fact]
        public void LearnMoreFollowsTheLatestStatusRead()
        {
            // Cells at 4300 and 4000 are 300 mV apart, so the first read is unbalanced.
            Device.Describe(Healthy, "battery1.cell1=4300");
            var viewModel = new DeviceInfoViewModel();
            Assert.Equal("Unbalanced (1A)", viewModel.Battery1Status);
            Assert.Equal("Learn more.", viewModel.Battery1StatusLearn);

            Device.Describe(Healthy);
            Assert.Equal("Normal (1A)", viewModel.Battery1Status);
            Assert.Equal("", viewModel.Battery1StatusLearn);
        }

        [Fact]
        public void WithoutTheBatteryDriverStatusIsErrorAndBattery2Absent()
        {
            // With only a serial line there are no battery keys, so both rows read "error", no
            // link shows and battery 2 counts as absent.
            Device.Describe("serial=SN1");
            var viewModel = new DeviceInfoViewModel();

            Assert.Equal("error", viewModel.Battery1Status);
            Assert.Equal("error", viewModel.Battery2Status);
            Assert.Equal("", viewModel.Battery1StatusLearn);
            Assert.False(viewModel.Battery2Present);
        }
    }
}
