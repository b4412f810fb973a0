using System;
using System.IO;
using System.Linq;
using M2AppDeviceInfo.DeviceInfo;

namespace M2AppDeviceInfo.Tests
{
    /// <summary>
    /// Writes the device description that the device stand-in in stubs/ answers from.
    /// </summary>
    internal static class Device
    {
        /// <summary>One description file for the test run, rewritten by each test.</summary>
        private static readonly string DescriptionPath = Path.Combine(Path.GetTempPath(), "m2app-device-" + Guid.NewGuid() + ".txt");

        /// <summary>
        /// Plays a device described by key=value lines.
        /// </summary>
        public static void Describe(params string[] lines)
        {
            File.WriteAllLines(DescriptionPath, lines);
            Environment.SetEnvironmentVariable("DEVICE_DESCRIPTION", DescriptionPath);
        }

        /// <summary>
        /// Plays a device from base lines, each "key=value" of the overrides (separated by ';') replacing or adding one.
        /// </summary>
        public static void Describe(string[] baseLines, string overrides)
        {
            var lines = baseLines.ToDictionary(l => l.Split('=')[0], l => l);
            foreach (string line in overrides.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                lines[line.Split('=')[0]] = line;
            }
            Describe(lines.Values.ToArray());
        }

        /// <summary>
        /// The program's device info, as on a Mesa-2 (M2DllInfo) or a Mesa-3 (M3DllInfo).
        /// </summary>
        public static M2DeviceInfo Mesa(int model)
        {
            return new M2DeviceInfo { M2_DLL_Present = model == 2, M3_DLL_Present = model == 3 };
        }
    }
}
