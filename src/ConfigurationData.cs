/*
 * Reads and writes a few per-version settings stored under
 * Software\ZalteLio-PKE\InstallRoot\<IRUtils.AssemblyVersion>, beneath a registry key the caller
 * supplies. Every method takes the same path: reject a null base key, open the three levels one
 * below the other, act on the innermost key, turn any exception into a logged error message, and
 * close in finally whichever handles were opened. The class holds no state between calls, so the
 * methods can be called in any order. Results come back as a bool or string together with an out
 * errorMessage that stays empty when nothing went wrong. No method creates keys, so the setters
 * succeed only once the version key already exists, which isInstallRootKeyPresent can test
 * beforehand.
 */
using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using Microsoft.Win32;
using InstallRootUtilities;

namespace RegistryInterface
{
    public partial class ConfigurationData
    {
        /// <summary>
        /// Nothing is initialised here; every method works only from its arguments and the static
        /// IRUtils and Logging members.
        /// </summary>
        public ConfigurationData()
        {
            
        }

        /// <summary>
        /// Sets the flag to show quick start screen to true.  
        /// </summary>
        /// <param name="baseRegistryKey">Registry key to use as the starting point for opening the version key</param>
        /// <returns>bool indicating if successful</returns>
        public bool SetShowQuickStartSeen(RegistryKey baseRegistryKey, out string errorMessage)
        {
            // Stays false unless the innermost SetValue completes, so the null-key exit, each
            // not-found branch and every catch block all return false.
            bool success = false;
            // As an out parameter it must be assigned on every path, and starting it empty means a
            // true return always comes with an empty message.
            errorMessage = string.Empty;
            // The handles start null so the finally block can tell which levels were actually
            // opened; for example, if InstallRoot is missing only pkeKey is non-null, and only
            // pkeKey gets closed.
            RegistryKey pkeKey = null;
            RegistryKey installRootKey = null;
            RegistryKey assemblyRegKey = null;


            // if the passed in RegistryKey is null, we need to capture an error message 
            // and exit because this is an error condition. Go ahead and write a message to the log file.
            if(baseRegistryKey == null)
            {
                // This check sits before the try, so it logs and returns directly with no handles
                // to release.
                errorMessage = "An error occurred while setting show quick start screen flag.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within SetShowQuickStartSeen() is null");
                return false;
            }

            // using a try finally here to ensure the open registry keys get closed even if there is an error.
            // There are different catch blocks based on exception and then a general catch block if another exception
            // is encountered.
            try
            {
                // ReadWriteSubTree with WriteKey requests write access on this key and on keys
                // opened beneath it; if that access is refused, OpenSubKey throws
                // SecurityException and the matching catch below handles it.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                // OpenSubKey returns null rather than throwing when the subkey cannot be opened,
                // for example when it does not exist; each level is then checked before descending
                // further.
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                    if (installRootKey != null)
                    {
                        // The innermost subkey is named by the version string from IRUtils, so
                        // each version reads and writes its own set of values, and a version with
                        // no key of its own sees none of them.
                        assemblyRegKey = installRootKey.OpenSubKey(IRUtils.AssemblyVersion, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                        if (assemblyRegKey != null)
                        {
                            // Passing an int makes SetValue store a DWORD, so the flag reads back
                            // as integer 1; an existing QuickStartScreen value is overwritten, so
                            // calling this again changes nothing.
                            assemblyRegKey.SetValue("QuickStartScreen", 1);

                            success = true;
                        }
                        else
                        {
                            // The not-found branches only fill errorMessage for the caller; unlike
                            // the catch blocks, they write nothing to the log.
                            errorMessage = "Unable to open key: " + IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    // The three parts are concatenated into one message for the caller to show; no
                    // logging happens on this path.
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage += "(Software\\ZalteLio-PKE). ";
                    errorMessage += "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (ArgumentNullException ex)
            {
                // ArgumentNullException derives from ArgumentException, so C# requires it to be
                // caught first; both set the same user message and differ only in the debug text.
                errorMessage = "An error occurred while setting the ShowQuickStartSeen in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within SetShowQuickStartSeen() is null: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                // Each catch swallows the exception after logging a generic error plus a detailed
                // debug line, so the caller sees only false and the message, never the exception.
                errorMessage = "An error occurred while setting the ShowQuickStartSeen in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within SetShowQuickStartSeen() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                errorMessage = "An error occurred while setting the ShowQuickStartSeen in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within SetShowQuickStartSeen() is closed and cannot be accessed: " + ex.Message);
            }
            catch (SecurityException ex)
            {
                errorMessage = "An error occurred while setting the ShowQuickStartSeen in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetShowQuickStartSeen(): " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "An error occurred while setting the ShowQuickStartSeen in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within SetShowQuickStartSeen() is read-only, and cannot be written to. Check to make sure the key has been opened with write access: " + ex.Message);
            }
            catch (IOException ex)
            {
                errorMessage = "An error occurred while setting the ShowQuickStartSeen in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within SetShowQuickStartSeen(): " + ex.Message);
            }
            catch (Exception ex)
            {
                // Only this catch-all puts the exception text into the message returned to the
                // caller; it also logs Source and StackTrace at debug level for exceptions not
                // matched above.
                errorMessage = "An unexpected error occurred while setting the ShowQuickStartSeen in the registry: " + ex.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + ex.Message);
                Logging.Logger.Debug("Source: " + ex.Source);
                Logging.Logger.Debug("Stack trace: " + ex.StackTrace);
            }
            finally
            {
                // finally runs after normal completion, after any catch, and after returns from
                // inside the try; the null checks close only the handles that were opened before
                // the failure.
                if (pkeKey != null)
                    pkeKey.Close();

                if (installRootKey != null)
                    installRootKey.Close();

                if (assemblyRegKey != null)
                    assemblyRegKey.Close();
            }

            // True only when the value was written; false on every other path, with errorMessage
            // saying why.
            return success;
        } // End SetShowQuickStartSeen


        /// <summary>
        /// Checks to see if the QuickStart Screen registry value is present  
        /// </summary>
        /// <param name="baseRegistryKey">Registry key to use as the starting point for opening the version key</param>
        /// <returns>bool indicating if QuickStart Screen value exists</returns>
        public bool isQuickStartSeenKeyPresent(RegistryKey baseRegistryKey, out string errorMessage)
        {
            // Returned only on the failure and not-found paths; a present value returns true
            // directly from inside the try.
            bool success = false;
            errorMessage = string.Empty;
            RegistryKey pkeKey = null;
            RegistryKey installRootKey = null;
            RegistryKey assemblyRegKey = null;


            // if the passed in RegistryKey is null, we need to capture an error message 
            // and exit because this is an error condition. Go ahead and write a message to the log file.
            if(baseRegistryKey == null)
            {
                errorMessage = "An error occurred while checking if an InstallRoot key is present.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within isQuickStartSeenKeyPresent() is null");
                return false;
            }

            // using a try finally here to ensure the open registry keys get closed even if there is an error.
            // There are different catch blocks based on exception and then a general catch block if another exception
            // is encountered.
            try
            {
                // ReadSubTree with ExecuteKey opens each level read-only, so this check needs only
                // read access, unlike the setters that request WriteKey.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                    if (installRootKey != null)
                    {
                        // Same descent as the setter, so the value checked is the one
                        // SetShowQuickStartSeen writes for this version.
                        assemblyRegKey = installRootKey.OpenSubKey(IRUtils.AssemblyVersion, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                        if (assemblyRegKey != null)
                        {
                            // Only existence is tested; the value's type and content are ignored,
                            // so a stored 0 also counts as present. Returning here still runs the
                            // finally block, so the three handles are closed.
                            if (assemblyRegKey.GetValue("QuickStartScreen") != null)
                                return true;

                            // Reaching this line means the version key exists but has no
                            // QuickStartScreen value: the method returns false with an empty
                            // errorMessage, letting the caller tell "not yet seen" apart from a
                            // failure, which always sets a message.
                            success = false;
                        }
                        else
                        {
                            // Trace: Software\ZalteLio-PKE and InstallRoot both open but the
                            // version subkey is missing, so assemblyRegKey stays null, this
                            // message is set, and success stays false.
                            errorMessage = "Unable to open key: " + IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage += "(Software\\ZalteLio-PKE). ";
                    errorMessage += "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (ArgumentNullException ex)
            {
                // As in the other methods, every exception ends in false with a non-empty message,
                // so the caller must check errorMessage to tell an error from an absent value.
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within isQuickStartSeenKeyPresent() is null: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within isQuickStartSeenKeyPresent() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                errorMessage = "An error occurred while setting the isQuickStartSeenKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within isQuickStartSeenKeyPresent() is closed and cannot be accessed: " + ex.Message);
            }
            catch (SecurityException ex)
            {
                errorMessage = "An error occurred while setting the isQuickStartSeenKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in isQuickStartSeenKeyPresent(): " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within isQuickStartSeenKeyPresent() is read-only, and cannot be written to. Check to make sure the key has been opened with write access: " + ex.Message);
            }
            catch (IOException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within isQuickStartSeenKeyPresent(): " + ex.Message);
            }
            catch (Exception ex)
            {
                // The catch-all adds ex.Message to the returned message and logs source and stack
                // trace at debug level.
                errorMessage = "An unexpected error occurred while setting the LastOnlineCheck in the registry: " + ex.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + ex.Message);
                Logging.Logger.Debug("Source: " + ex.Source);
                Logging.Logger.Debug("Stack trace: " + ex.StackTrace);
            }
            finally
            {
                // Handles are closed only if they were opened, including on the early true return
                // above.
                if (pkeKey != null)
                    pkeKey.Close();

                if (installRootKey != null)
                    installRootKey.Close();

                if (assemblyRegKey != null)
                    assemblyRegKey.Close();
            }

            return success;
        } // End isQuickStartSeenKeyPresent



        /// <summary>
        /// Checks to see if the InstallRoot registry key is present  
        /// </summary>
        /// <param name="baseRegistryKey">Registry key to use as the starting point for testing presence</param>
        /// <returns>bool indicating if installRoot key exists</returns>
        public bool isInstallRootKeyPresent(RegistryKey baseRegistryKey, out string errorMessage)
        {
            // Stays false unless all three levels open, so false covers both a missing key at any
            // level and an exception.
            bool success = false;
            errorMessage = string.Empty;
            RegistryKey pkeKey = null;
            RegistryKey installRootKey = null;
            RegistryKey assemblyRegKey = null;


            // if the passed in RegistryKey is null, we need to capture an error message 
            // and exit because this is an error condition. Go ahead and write a message to the log file.
            if(baseRegistryKey == null)
            {
                errorMessage = "An error occurred while checking if an InstallRoot key is present.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within isInstallRootKeyPresent() is null");
                return false;
            }

            // using a try finally here to ensure the open registry keys get closed even if there is an error.
            // There are different catch blocks based on exception and then a general catch block if another exception
            // is encountered.
            try
            {
                // Opened read-only with ExecuteKey, so the test needs no write access even though
                // the setters that depend on this path do.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                    if (installRootKey != null)
                    {
                        // The version subkey is the deepest level tested; for example, an
                        // InstallRoot key that holds only another version's subkey still gives
                        // false with "Unable to open key: " plus this version.
                        assemblyRegKey = installRootKey.OpenSubKey(IRUtils.AssemblyVersion, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                        if (assemblyRegKey != null)
                        {
                            // Success means only that the full path could be opened; no values
                            // beneath it are read or checked.
                            success = true;
                        }
                        else
                        {
                            // Each level reports its own not-found message, so the caller can see
                            // how far the descent got.
                            errorMessage = "Unable to open key: " + IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    // A missing top-level key gives this longer startup message rather than a
                    // short "Unable to open key" one.
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage += "(Software\\ZalteLio-PKE). ";
                    errorMessage += "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (ArgumentNullException ex)
            {
                // Exceptions end in false too, so a false result is an absence only when
                // errorMessage names a missing key; any other message means the test itself
                // failed.
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within isInstallRootKeyPresent() is null: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within isInstallRootKeyPresent() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within isInstallRootKeyPresent() is closed and cannot be accessed: " + ex.Message);
            }
            catch (SecurityException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetLastOnlineCheck(): " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within isInstallRootKeyPresent() is read-only, and cannot be written to. Check to make sure the key has been opened with write access: " + ex.Message);
            }
            catch (IOException ex)
            {
                errorMessage = "An error occurred while setting the isInstallRootKeyPresent in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within isInstallRootKeyPresent(): " + ex.Message);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged in full at debug level and their text is
                // returned in the message.
                errorMessage = "An unexpected error occurred while setting the LastOnlineCheck in the registry: " + ex.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + ex.Message);
                Logging.Logger.Debug("Source: " + ex.Source);
                Logging.Logger.Debug("Stack trace: " + ex.StackTrace);
            }
            finally
            {
                // The version handle is closed as soon as the test ends; it is not kept open for
                // later calls.
                if (pkeKey != null)
                    pkeKey.Close();

                if (installRootKey != null)
                    installRootKey.Close();

                if (assemblyRegKey != null)
                    assemblyRegKey.Close();
            }

            // The caller gets true only when the whole path exists, which is the same condition
            // the setters need to succeed.
            return success;
        } // End isInstallRootKeyPresent

        /// <summary>
        /// Sets the last online check value.  
        /// </summary>
        /// <param name="baseRegistryKey">Registry key to use as the starting point for opening the version key</param>
        /// <param name="dtValue">DateTime value for last online check</param>
        /// <returns>bool indicating if successful</returns>
        public bool SetLastOnlineCheck(RegistryKey baseRegistryKey, DateTime dtValue, out string errorMessage)
        {

            // Stays false unless the timestamp is written; it is only set after SetValue returns.
            bool success = false;
            errorMessage = string.Empty;
            RegistryKey pkeKey = null;
            RegistryKey installRootKey = null;  
            RegistryKey assemblyRegKey = null;


            // if the passed in RegistryKey is null, we need to capture an error message 
            // and exit because this is an error condition. Go ahead and write a message to the log file.
            if(baseRegistryKey == null)
            {
                errorMessage = "An error occurred while setting last online check.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within SetLastOnlineCheck() is null");
                return false;
            }

            // using a try finally here to ensure the open registry keys get closed even if there is an error.
            // There are different catch blocks based on exception and then a general catch block if another exception
            // is encountered.
            try
            {
                // Write access is requested at every level, so the caller needs write rights along
                // the whole path, not only on the version key.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                    if (installRootKey != null)
                    {
                        assemblyRegKey = installRootKey.OpenSubKey(IRUtils.AssemblyVersion, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                        if (assemblyRegKey != null)
                        {
                            // The value is stored as a string built from the current culture's
                            // short date and short time patterns joined by a space, so its format
                            // follows the machine's regional settings, and seconds are dropped
                            // when the short time pattern omits them. GetLastOnlineCheck returns
                            // the string unparsed, so any parsing must use the same culture.
                            assemblyRegKey.SetValue("LastOnlineCheck", dtValue.ToShortDateString() + " " + dtValue.ToShortTimeString());

                            // Reached only after SetValue returns; an exception inside it jumps to
                            // a catch with success still false.
                            success = true;
                        }
                        else
                        {
                            errorMessage = "Unable to open key: " + IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage += "(Software\\ZalteLio-PKE). ";
                    errorMessage += "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (ArgumentNullException ex)
            {
                // The exception is swallowed here and in every catch below; only the message and
                // the false result reach the caller.
                errorMessage = "An error occurred while setting the LastOnlineCheck in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within SetLastOnlineCheck() is null: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                errorMessage = "An error occurred while setting the LastOnlineCheck in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within SetLastOnlineCheck() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                errorMessage = "An error occurred while setting the LastOnlineCheck in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within SetLastOnlineCheck() is closed and cannot be accessed: " + ex.Message);
            }
            catch (SecurityException ex)
            {
                errorMessage = "An error occurred while setting the LastOnlineCheck in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetLastOnlineCheck(): " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "An error occurred while setting the LastOnlineCheck in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within SetLastOnlineCheck() is read-only, and cannot be written to. Check to make sure the key has been opened with write access: " + ex.Message);
            }
            catch (IOException ex)
            {
                errorMessage = "An error occurred while setting the LastOnlineCheck in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within SetLastOnlineCheck(): " + ex.Message);
            }
            catch (Exception ex)
            {
                // This is the only catch whose returned message includes the exception text.
                errorMessage = "An unexpected error occurred while setting the LastOnlineCheck in the registry: " + ex.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + ex.Message);
                Logging.Logger.Debug("Source: " + ex.Source);
                Logging.Logger.Debug("Stack trace: " + ex.StackTrace);
            }
            finally
            {
                // Handles are closed in outer-to-inner order, each only if it was opened.
                if (pkeKey != null)
                    pkeKey.Close();

                if(installRootKey != null)
                    installRootKey.Close();

                if (assemblyRegKey != null)
                    assemblyRegKey.Close();
            }
            
            // False with a non-empty message on every failure; true with an empty message after a
            // write.
            return success;
        } // End SetLastOnlineCheck

        /// <summary>
        /// Gets the last online check value
        /// </summary>
        /// <param name="baseRegistryKey">The registry key to use starting point for reading values</param>
        /// <returns>string - possible values according to my initial testing are
        /// 1) returns string of date and time in last online check
        /// 2) returns null if base registry key passed is null (indicating an error.</returns>
        public string GetLastOnlineCheck(RegistryKey baseRegistryKey, out string errorMessage)
        {
            // No success flag is used; the returned string is the result, and null together with
            // errorMessage tells the caller why.
            errorMessage = string.Empty;
            RegistryKey pkeKey = null;
            RegistryKey installRootKey = null;
            RegistryKey assemblyRegKey = null;

            // if the passed in RegistryKey is null, we need to capture an error message 
            // and exit because this is an error condition. Go ahead and write a message to the log file.
            if(baseRegistryKey == null)
            {
                errorMessage = "An error occurred while getting last online check value.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within GetLastOnlineCheck() is null");
                // Null is returned both here and on the not-found and exception paths, so
                // errorMessage is the only way to tell these cases apart.
                return null;
            }

            // using a try finally here to ensure the open registry keys get closed even if there is an error.
            // There are different catch blocks based on exception and then a general catch block if another exception
            // is encountered.
            try
            {
                // Read-only access is enough, because this method only reads the value written by
                // SetLastOnlineCheck.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                    if (installRootKey != null)
                    {
                        // The version key opened here holds the LastOnlineCheck value that
                        // SetLastOnlineCheck writes for the same version.
                        assemblyRegKey = installRootKey.OpenSubKey(IRUtils.AssemblyVersion, RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                        if (assemblyRegKey != null)
                        {
                            // GetValue is called twice, once to test for null and once to read.
                            // The cast expects a string; a value stored as another type makes the
                            // cast throw InvalidCastException, which the general catch turns into
                            // a null result with a message. Returning from here still runs the
                            // finally block.
                            if (assemblyRegKey.GetValue("LastOnlineCheck") != null)
                                return (string) assemblyRegKey.GetValue("LastOnlineCheck");

                            // Version key present but value absent: null with an empty
                            // errorMessage, the same pattern isQuickStartSeenKeyPresent uses to
                            // mean "never set".
                            return null;
                        }
                        else
                        {
                            // The not-found branches do not return here; control falls through the
                            // try and the finally block to the final return null.
                            errorMessage = "Unable to open key: " + IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage += "(Software\\ZalteLio-PKE). ";
                    errorMessage += "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (ArgumentNullException ex)
            {
                // All catches return null via the final statement, because none of them returns
                // and the catch blocks set only the message.
                errorMessage = "An error occurred while retrieving the LastOneCheck from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in the call OpenSubKey() within GetLastOnlineCheck() is null: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                errorMessage = "An error occurred while retrieving the LastOneCheck from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", caused an exception in the call to OpenSubKey() within GetLastOnlineCheck(). Check to make sure the subkey name does not exceed the maximum length allowed (255 characters) or that the permissionCheck does not contain an invalid value: " + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                errorMessage = "An error occurred while retrieving the LastOneCheck from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in a call within GetLastOnlineCheck() is closed and cannot be accessed: " + ex.Message);
            }
            catch (SecurityException ex)
            {
                errorMessage = "An error occurred while retrieving the LastOneCheck from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in GetLastOnlineCheck(): " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "An error occurred while retrieving the LastOneCheck from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have the necessary registry rights in GetLastOnlineCheck(): " + ex.Message);
            }
            catch (IOException ex)
            {
                // An IOException from the registry calls ends here like the others, with the
                // message set and a debug line logged.
                errorMessage = "An error occurred while retrieving the LastOneCheck from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in the call to GetValue() within GetLastOnlineCheck() has been marked for deletion: " + ex.Message);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, including a failed cast of the stored value, are reported
                // with their text in the returned message.
                errorMessage = "An unexpected error occurred while retrieving the LastOneCheck from the registry: " + ex.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + ex.Message);
                Logging.Logger.Debug("Source: " + ex.Source);
                Logging.Logger.Debug("Stack trace: " + ex.StackTrace);
            }
            finally
            {
                // The handles are closed after a value was read or after failure; the returned
                // string does not depend on them.
                if (pkeKey != null)
                    pkeKey.Close();

                if (installRootKey != null)
                    installRootKey.Close();

                if (assemblyRegKey != null)
                    assemblyRegKey.Close();
            }

            // Reached on every not-found and exception path; a found value or a missing value has
            // already returned inside the try.
            return null;
        } // End GetLastOnlineCheck

        /// <summary>
        /// Sets the UpdateFrequency value.  
        /// </summary>
        /// <param name="baseRegistryKey">Registry key to use as the starting point for opening the version key</param>
        /// <param name="updateFrequencyValue">int value for update frequency</param>
        /// <param name="errorMessage">out string - error message to send to UI (if need be)</param>
        /// <returns>bool indicating if successful</returns>
        public bool SetUpdateFrequency(RegistryKey baseRegistryKey, int updateFrequencyValue, out string errorMessage)
        {
            // Stays false unless SetValue completes, so false always pairs with a message in
            // errorMessage.
            bool success = false;
            errorMessage = string.Empty;
            RegistryKey pkeKey = null;
            RegistryKey installRootKey = null;
            RegistryKey assemblyRegKey = null;

            // if the passed in RegistryKey is null, we need to capture an error message 
            // and exit because this is an error condition. Go ahead and write a message to the log file.
            if(baseRegistryKey == null)
            {
                errorMessage = "An error occurred while setting update frequency.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within SetUpdateFrequency() is null");
                return false;
            }

            // using a try finally here to ensure the open registry keys get closed even if there is an error.
            // There are different catch blocks based on exception and then a general catch block if another exception
            // is encountered.
            try
            {
                // Write access at each level, matching SetShowQuickStartSeen and
                // SetLastOnlineCheck, so all three setters need the same rights.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                    if (installRootKey != null)
                    {
                        // The frequency is stored per version, because this subkey is named from
                        // IRUtils.AssemblyVersion.
                        assemblyRegKey = installRootKey.OpenSubKey(IRUtils.AssemblyVersion, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.WriteKey);

                        if (assemblyRegKey != null)
                        {  
                            // The int is stored as a DWORD with no range check, so zero and
                            // negative numbers are written as given; for example, -1 is stored and
                            // read back through GetValue as -1.
                            assemblyRegKey.SetValue("UpdateFrequency", updateFrequencyValue);

                            // Set only after the write returns; any exception from SetValue leaves
                            // it false.
                            success = true;
                        }
                        else
                        {
                            errorMessage = "Unable to open key: " + IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage += "(Software\\ZalteLio-PKE). ";
                    errorMessage += "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (ArgumentNullException ex)
            {
                // Each catch below logs a generic error plus a specific debug line and leaves
                // success false.
                errorMessage = "An error occurred while setting the UpdateFrequency in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within SetUpdateFrequency() is null: " + ex.Message);
            }
            catch (ArgumentException ex)
            {
                errorMessage = "An error occurred while setting the UpdateFrequency in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + ex.ParamName + ", in a call within SetUpdateFrequency() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + ex.Message);
            }
            catch (ObjectDisposedException ex)
            {
                errorMessage = "An error occurred while setting the UpdateFrequency in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within SetUpdateFrequency() is closed and cannot be accessed: " + ex.Message);
            }
            catch (SecurityException ex)
            {
                errorMessage = "An error occurred while setting the UpdateFrequency in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetUpdateFrequency(): " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                errorMessage = "An error occurred while setting the UpdateFrequency in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within SetUpdateFrequency() is read-only, and cannot be written to. Check to make sure the key has been opened with write access: " + ex.Message);
            }
            catch (IOException ex)
            {
                errorMessage = "An error occurred while setting the UpdateFrequency in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within SetUpdateFrequency(): " + ex.Message);
            }
            catch (Exception ex)
            {
                // The returned message includes the exception text only for exceptions not matched
                // above.
                errorMessage = "An unexpected error occurred while setting the UpdateFrequency in the registry: " + ex.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + ex.Message);
                Logging.Logger.Debug("Source: " + ex.Source);
                Logging.Logger.Debug("Stack trace: " + ex.StackTrace);
            }
            finally
            {
                // Only the handles opened before a failure are closed; for example, a missing
                // InstallRoot leaves two of them null.
                if (pkeKey != null)
                    pkeKey.Close();

                if(installRootKey != null)
                    installRootKey.Close();

                if (assemblyRegKey != null)
                    assemblyRegKey.Close();
            }
            
            // True means the frequency value was written; false means the path was missing or an
            // exception occurred, as described in errorMessage.
            return success;
        } // End SetUpdateFrequency

    }
}
