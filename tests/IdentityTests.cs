/*
 * Checks the identity rows M2DeviceInfo reads from the Mesa-2 or Mesa-3 library chosen by
 * Device.Mesa. The tests also cover the fallback text each row shows when a value is unknown, a
 * call fails or neither library is present.
 */
using Xunit;

namespace M2AppDeviceInfo.Tests
{
    /// <summary>
    /// The identity rows, read from M2DllInfo on a Mesa-2 and M3DllInfo on a Mesa-3.
    /// </summary>
    public class IdentityTests
    {
        private static readonly string[] Identity =
        {
            "serial=SN12345", "model=MESA3-A", "bios_family=Z51R2", "bios_version=101",
            "original_os=10.0.19044", "patch_os=KB5005565",
        };

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void IdentityRowsComeFromTheModelsLibrary(int model)
        {
            // Both models pass the described values through unchanged.
            Device.Describe(Identity);
            var info = Device.Mesa(model);

            Assert.Equal("SN12345", info.SerialNumber);
            Assert.Equal("MESA3-A", info.ModelNumber);
            Assert.Equal("Z51R2", info.BiosFamily);
            Assert.Equal("101", info.BiosVersion);
            Assert.Equal("10.0.19044", info.OriginalOsVersion);
            Assert.Equal("KB5005565", info.PatchOsVersion);
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void UnknownSerialAndModelShowNotSet(int model)
        {
            // The value "Unknown" becomes "Not Set" for serial and model.
            Device.Describe(Identity, "serial=Unknown;model=Unknown");
            var info = Device.Mesa(model);

            Assert.Equal("Not Set", info.SerialNumber);
            Assert.Equal("Not Set", info.ModelNumber);
        }

        [Fact]
        public void WithNeitherLibraryEachRowShowsItsFallback()
        {
            // Model 0 leaves both library flags false, so the description goes unread and each row
            // shows its own fallback: "Not Set", "error" or "None".
            Device.Describe(Identity);
            var info = Device.Mesa(0);

            Assert.Equal("Not Set", info.SerialNumber);
            Assert.Equal("Not Set", info.ModelNumber);
            Assert.Equal("error", info.BiosFamily);
            Assert.Equal("error", info.BiosVersion);
            Assert.Equal("error", info.OriginalOsVersion);
            Assert.Equal("None", info.PatchOsVersion);
        }

        [Fact]
        public void AFailedLibraryCallShowsTheFallback()
        {
            // Only the serial key is present, so just that row is filled and the others fall back
            // as they do with no library.
            Device.Describe("serial=SN1");
            var info = Device.Mesa(3);

            Assert.Equal("SN1", info.SerialNumber);
            Assert.Equal("Not Set", info.ModelNumber);
            Assert.Equal("error", info.BiosFamily);
            Assert.Equal("None", info.PatchOsVersion);
        }
    }
}
