/*
 * Exercises ConfigurationData against a real registry and checks both what each method returns and
 * the exact text it puts in errorMessage. xUnit builds a new instance of the class for each test,
 * so the constructor and Dispose bracket every test with a fresh base key. Install then plays the
 * installer and builds the settings path to a chosen depth. Most tests install the whole path
 * first. The failure tests leave levels out, store a value of the wrong kind, or pass null, and
 * the last one reads back what the library appended to its log file.
 */
using System;
using System.IO;
using Microsoft.Win32;
using InstallRootUtilities;
using Xunit;

namespace RegistryInterface.Tests
{
    /// <summary>
    /// Runs each job of ConfigurationData against Mono's registry. Every test gets its own base
    /// key under HKEY_CURRENT_USER, which is deleted again when the test ends.
    /// </summary>
    public class ConfigurationDataTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form is 32 hex digits without hyphens, so no two instances, nor any key
        /// left over from an earlier run, share a base key.
        /// </summary>
        private readonly string baseKeyName = "RegistryInterfaceTests-" + Guid.NewGuid().ToString("N");
        private readonly RegistryKey baseKey;
        private readonly ConfigurationData config = new ConfigurationData();
        /// <summary>
        /// A field, so every call can pass it as its out argument; each assertion reads the message
        /// left by the call just before it.
        /// </summary>
        private string errorMessage;

        public ConfigurationDataTests()
        {
            // Every ConfigurationData call in these tests gets this key as its base, so the
            // settings path is built beneath it and never directly under HKEY_CURRENT_USER.
            baseKey = Registry.CurrentUser.CreateSubKey(baseKeyName);
        }

        public void Dispose()
        {
            baseKey.Close();
            // The handle is closed before its key is deleted. Passing false means no exception is
            // thrown if the key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(baseKeyName, false);
        }

        /// <summary>
        /// Does the installer's part: creates the settings path below the base key, down to the
        /// given depth (3 is the whole path), and returns the version key opened for writing.
        /// </summary>
        private RegistryKey Install(int depth = 3)
        {
            // The first entry holds two levels itself, so depth 1 already creates both Software
            // and ZalteLio-PKE.
            string[] levels = { "Software\\ZalteLio-PKE", "InstallRoot", IRUtils.AssemblyVersion };
            // Joins the first depth entries; for example, depth 2 gives
            // "Software\\ZalteLio-PKE\\InstallRoot". CreateSubKey also opens a key that already
            // exists, which lets a test call Install again to reach the version key.
            return baseKey.CreateSubKey(string.Join("\\", levels, 0, depth));
        }

        [Fact]
        public void QuickStartSeen_IsPresentOnlyAfterItIsSet()
        {
            Install().Close();

            Assert.False(config.isQuickStartSeenKeyPresent(baseKey, out errorMessage));
            // An absent value counts as a normal false, not as an error.
            Assert.Equal(string.Empty, errorMessage);

            Assert.True(config.SetShowQuickStartSeen(baseKey, out errorMessage), errorMessage);
            Assert.True(config.isQuickStartSeenKeyPresent(baseKey, out errorMessage), errorMessage);
        }

        [Fact]
        public void InstallRootKeyPresent_IsTrueWhenThePathExists()
        {
            Install().Close();

            Assert.True(config.isInstallRootKeyPresent(baseKey, out errorMessage), errorMessage);
            Assert.Equal(string.Empty, errorMessage);
        }

        [Fact]
        public void LastOnlineCheck_ReadsBackTheShortDateAndTime()
        {
            Install().Close();
            // The expected text is built with the same short date and time formats the check
            // compares against, so the assertion holds in any culture the tests run under.
            DateTime checkTime = new DateTime(2026, 3, 5, 17, 45, 30);

            Assert.True(config.SetLastOnlineCheck(baseKey, checkTime, out errorMessage), errorMessage);
            Assert.Equal(checkTime.ToShortDateString() + " " + checkTime.ToShortTimeString(), config.GetLastOnlineCheck(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
        }

        [Fact]
        public void UpdateFrequency_ReadsBackTheNumber()
        {
            Install().Close();

            Assert.True(config.SetUpdateFrequency(baseKey, 14, out errorMessage), errorMessage);
            Assert.Equal(14, config.GetUpdateFrequency(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
        }

        [Fact]
        public void PerformUpdateOnStartUp_ReadsBackOneThenZero()
        {
            Install().Close();

            Assert.True(config.SetPerformUpdateOnStartUp(baseKey, true, out errorMessage), errorMessage);
            // The flag is written as a bool but read back as the int 1 or 0.
            Assert.Equal(1, config.GetPerformUpdateOnStartUp(baseKey, out errorMessage));

            Assert.True(config.SetPerformUpdateOnStartUp(baseKey, false, out errorMessage), errorMessage);
            Assert.Equal(0, config.GetPerformUpdateOnStartUp(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
        }

        [Fact]
        public void DebugMode_ReadsBackOne()
        {
            Install().Close();

            Assert.True(config.SetDebugMode(baseKey, true, out errorMessage), errorMessage);
            Assert.Equal(1, config.GetDebugMode(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
        }

        [Fact]
        public void LogLevel_IsStoredAsAStringValue()
        {
            Install().Close();

            Assert.True(config.SetLogLevel(baseKey, "Warn", out errorMessage), errorMessage);
            // There is no getter for LogLevel, so the test reopens the version key and reads the
            // raw value to see that it is stored as a string.
            using (RegistryKey versionKey = Install())
                Assert.Equal("Warn", versionKey.GetValue("LogLevel"));
        }

        [Fact]
        public void MissingLevelOfThePath_FailsAndNamesIt()
        {
            // Nothing is installed yet, so the first level is missing and its name appears in
            // parentheses.
            Assert.Equal(-1, config.GetDebugMode(baseKey, out errorMessage));
            Assert.StartsWith("InstallRoot cannot access the required registry values", errorMessage);
            Assert.Contains("(Software\\ZalteLio-PKE)", errorMessage);

            Install(1).Close();
            // With only the first level present, the message names the next missing key,
            // InstallRoot.
            Assert.False(config.SetUpdateFrequency(baseKey, 7, out errorMessage));
            Assert.Equal("Unable to open key: InstallRoot", errorMessage);

            Install(2).Close();
            Assert.False(config.isInstallRootKeyPresent(baseKey, out errorMessage));
            Assert.Equal("Unable to open key: " + IRUtils.AssemblyVersion, errorMessage);
        }

        [Fact]
        public void AbsentValues_GiveTheirEmptyResultWithoutAnError()
        {
            Install().Close();

            // Absent values give null or -1 with an empty errorMessage; a -1 from a failure
            // carries a message instead.
            Assert.Null(config.GetLastOnlineCheck(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
            Assert.Equal(-1, config.GetUpdateFrequency(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
            Assert.Equal(-1, config.GetPerformUpdateOnStartUp(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
            Assert.Equal(-1, config.GetDebugMode(baseKey, out errorMessage));
            Assert.Equal(string.Empty, errorMessage);
        }

        [Fact]
        public void ValueOfTheWrongKind_GivesMinusOneWithTheUnexpectedErrorMessage()
        {
            // Stores text where GetDebugMode expects a number.
            using (RegistryKey versionKey = Install())
                versionKey.SetValue("DebugMode", "yes");

            Assert.Equal(-1, config.GetDebugMode(baseKey, out errorMessage));
            Assert.StartsWith("An unexpected error occurred while retrieving the DebugMode from the registry: ", errorMessage);
        }

        [Fact]
        public void NullLogLevel_FailsWithItsMessage()
        {
            Install().Close();

            Assert.False(config.SetLogLevel(baseKey, null, out errorMessage));
            Assert.Equal("An error occurred while setting the LogLevel in the registry.", errorMessage);
        }

        [Fact]
        public void NullBaseKey_FailsAndWritesTheMessageToTheLogFile()
        {
            string logFile = Path.Combine(Path.GetTempPath(), "RegistryInterface.log");
            // The file's length before the call marks where this test's lines begin; it is 0 if no
            // log exists yet.
            long logLength = File.Exists(logFile) ? new FileInfo(logFile).Length : 0;

            Assert.Equal(-1, config.GetUpdateFrequency(null, out errorMessage));
            Assert.Equal("An error occurred while getting update frequency value.", errorMessage);

            using (FileStream log = File.OpenRead(logFile))
            {
                // Skips to that mark so that only text appended by this call is read.
                log.Seek(logLength, SeekOrigin.Begin);
                string written = new StreamReader(log).ReadToEnd();
                Assert.Contains("ERROR " + errorMessage, written);
                // One failure writes two lines: an ERROR line with the returned message and a
                // DEBUG line that names the null base key.
                Assert.Contains("DEBUG The baseRegistryKey used in a call within GetUpdateFrequency() is null", written);
            }
        }
    }
}
