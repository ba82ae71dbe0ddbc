/*
 * Tests MibBrowserSettings by rewriting the appSettings of the test host's own config file before
 * each construction. This covers reading each key, the defaults for missing keys, keeping empty
 * values, the timeout fallback, the version mapping and the order in which MibRepository picks its
 * directory. The tests share that one file.
 */
using System.Configuration;
using System.IO;
using Pelvovel.Snmp;
using Pelvovel.Snmp.MibBrowser.Settings;
using Xunit;

namespace Pelvovel.Snmp.MibBrowser.Tests
{
    public class MibBrowserSettingsTests
    {
        /// <summary>
        /// Makes the given keys the only appSettings of the test host's config file, a copy of the
        /// browser's App.config, then loads the settings from it.
        /// </summary>
        private static MibBrowserSettings Load(params string[] keysAndValues)
        {
            // ConfigurationUserLevel.None opens the config file of the running executable, here
            // the test host.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Clearing first keeps keys from the copied App.config or an earlier test out of the
            // result, so missing keys really are missing.
            config.AppSettings.Settings.Clear();
            // Arguments come in key, value pairs.
            for (int i = 0; i < keysAndValues.Length; i += 2)
                config.AppSettings.Settings.Add(keysAndValues[i], keysAndValues[i + 1]);
            config.Save();
            // Save writes the file, but ConfigurationManager keeps its cached section; refreshing
            // it makes the next read see the new values.
            ConfigurationManager.RefreshSection("appSettings");
            return new MibBrowserSettings();
        }

        [Fact]
        public void SettingsAreReadFromAppSettings()
        {
            string mibDirectory = Path.GetTempPath();
            MibBrowserSettings settings = Load("ReadCommunity", "walkers", "WriteCommunity", "setters", "SnmpTimeoutMS", "2500",
                "SnmpVersion", "v1", "DefaultMib", "SNMPv2-MIB", "DesignTimeMibDirectory", mibDirectory, "MibSearchFilter", "Text|*.txt");
            Assert.Equal("walkers", settings.ReadCommunity);
            Assert.Equal("setters", settings.WriteCommunity);
            Assert.Equal(2500, settings.Timeout);
            Assert.Equal(SnmpVersion.V1, settings.SnmpVersion);
            Assert.Equal("SNMPv2-MIB", settings.DefaultMib);
            // The directory exists and no Mibs folder is beside the assembly, so the design-time
            // directory is chosen.
            Assert.Equal(mibDirectory, settings.MibRepository);
            Assert.Equal("Text|*.txt", settings.MibSearchFilter);
        }

        [Fact]
        public void MissingKeysGiveDefaultsWhileEmptyValuesAreKept()
        {
            // No keys at all, so every property shows its default.
            MibBrowserSettings settings = Load();
            Assert.Equal("public", settings.ReadCommunity);
            Assert.Equal("private", settings.WriteCommunity);
            Assert.Equal(5000, settings.Timeout);
            Assert.Equal(SnmpVersion.V2, settings.SnmpVersion);
            Assert.Equal("IF-MIB", settings.DefaultMib);
            Assert.Equal("MIB files (*.mib;*.my;*mib*.*) |*.mib;*.my;*mib*.*", settings.MibSearchFilter);

            // Keys that are present with empty values keep the empty string instead of falling
            // back to the default.
            settings = Load("ReadCommunity", "", "WriteCommunity", "", "MibSearchFilter", "");
            Assert.Equal("", settings.ReadCommunity);
            Assert.Equal("", settings.WriteCommunity);
            Assert.Equal("", settings.MibSearchFilter);
        }

        /// <summary>
        /// Zero, empty and non-numeric text all give the 5000 ms default, while a negative number
        /// such as -10 is kept.
        /// </summary>
        [Theory]
        [InlineData("0", 5000)]
        [InlineData("", 5000)]
        [InlineData("soon", 5000)]
        [InlineData("-10", -10)]
        public void TimeoutFallsBackUnlessANonZeroNumber(string configured, int expected)
        {
            Assert.Equal(expected, Load("SnmpTimeoutMS", configured).Timeout);
        }

        /// <summary>
        /// "v1" and "V3" map regardless of case; empty or unknown text gives V2.
        /// </summary>
        [Theory]
        [InlineData("v1", SnmpVersion.V1)]
        [InlineData("V3", SnmpVersion.V3)]
        [InlineData("", SnmpVersion.V2)]
        [InlineData("v9", SnmpVersion.V2)]
        public void VersionMapsV1AndV3AndOtherwiseGivesV2(string configured, SnmpVersion expected)
        {
            Assert.Equal(expected, Load("SnmpVersion", configured).SnmpVersion);
        }

        [Fact]
        public void MibsBesideTheAssemblyWinsOverDesignTimeDirectoryWhichWinsOverCDrive()
        {
            string designTime = Path.GetTempPath();
            string mibs = Path.Combine(Path.GetDirectoryName(typeof(MibBrowserSettings).Assembly.Location), "Mibs");
            // The design-time directory does not exist and there is no Mibs folder, so the
            // fallback is C:\.
            Assert.Equal(@"C:\", Load("DesignTimeMibDirectory", Path.Combine(designTime, "no-such-directory")).MibRepository);
            Assert.Equal(designTime, Load("DesignTimeMibDirectory", designTime).MibRepository);
            // A Mibs folder beside the assembly takes precedence over an existing design-time
            // directory.
            Directory.CreateDirectory(mibs);
            try
            {
                Assert.Equal(mibs, Load("DesignTimeMibDirectory", designTime).MibRepository);
            }
            finally
            {
                // Deleted again so that other tests find no Mibs folder; Directory.Delete removes
                // only an empty directory.
                Directory.Delete(mibs);
            }
        }
    }
}
