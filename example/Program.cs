using System;
using Microsoft.Win32;
using InstallRootUtilities;
using RegistryInterface;

namespace Example
{
    /// <summary>
    /// Sets up the settings key under HKEY_CURRENT_USER, as an installer would, then runs every
    /// job of ConfigurationData with the values given on the command line:
    /// updateFrequencyDays performUpdateOnStartUp debugMode logLevel
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int updateFrequency = int.Parse(args[0]);
            bool performUpdateOnStartUp = bool.Parse(args[1]);
            bool debugMode = bool.Parse(args[2]);
            string logLevel = args[3];

            // The installer's part: ConfigurationData never creates keys.
            Registry.CurrentUser.CreateSubKey("Software\\ZalteLio-PKE\\InstallRoot\\" + IRUtils.AssemblyVersion).Close();

            RegistryKey baseKey = Registry.CurrentUser;
            ConfigurationData config = new ConfigurationData();
            string errorMessage;

            Print("isInstallRootKeyPresent", config.isInstallRootKeyPresent(baseKey, out errorMessage), errorMessage);
            Print("isQuickStartSeenKeyPresent", config.isQuickStartSeenKeyPresent(baseKey, out errorMessage), errorMessage);
            Print("SetShowQuickStartSeen", config.SetShowQuickStartSeen(baseKey, out errorMessage), errorMessage);
            Print("isQuickStartSeenKeyPresent", config.isQuickStartSeenKeyPresent(baseKey, out errorMessage), errorMessage);
            Print("SetLastOnlineCheck", config.SetLastOnlineCheck(baseKey, DateTime.Now, out errorMessage), errorMessage);
            Print("GetLastOnlineCheck", config.GetLastOnlineCheck(baseKey, out errorMessage), errorMessage);
            Print("SetUpdateFrequency", config.SetUpdateFrequency(baseKey, updateFrequency, out errorMessage), errorMessage);
            Print("GetUpdateFrequency", config.GetUpdateFrequency(baseKey, out errorMessage), errorMessage);
            Print("SetPerformUpdateOnStartUp", config.SetPerformUpdateOnStartUp(baseKey, performUpdateOnStartUp, out errorMessage), errorMessage);
            Print("GetPerformUpdateOnStartUp", config.GetPerformUpdateOnStartUp(baseKey, out errorMessage), errorMessage);
            Print("SetDebugMode", config.SetDebugMode(baseKey, debugMode, out errorMessage), errorMessage);
            Print("GetDebugMode", config.GetDebugMode(baseKey, out errorMessage), errorMessage);
            Print("SetLogLevel", config.SetLogLevel(baseKey, logLevel, out errorMessage), errorMessage);
        }

        /// <summary>
        /// Prints one line: the method's name, what it returned, and errorMessage when it is set.
        /// </summary>
        private static void Print(string method, object result, string errorMessage)
        {
            Console.WriteLine(method + ": " + (result ?? "null") + (errorMessage == string.Empty ? "" : " (" + errorMessage + ")"));
        }
    }
}
