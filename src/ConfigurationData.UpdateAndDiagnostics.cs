/*
 * Reads and writes settings kept under a fixed three-level registry path below a base key the
 * caller passes in: a vendor subkey under Software, then InstallRoot, then a subkey named by
 * IRUtils.AssemblyVersion. Each method opens the three levels in turn and stops at the first one
 * OpenSubKey returns as null, putting a message in errorMessage. Otherwise it reads or writes one
 * named value and closes every key it opened in a finally block. Getters open read-only and return
 * the stored integer or -1. Setters open with write rights, store DWORD 1/0 or a string, and
 * return true only after the write. The methods share no state, so they can be called in any
 * order, and the two integer getters read back what their setters write.
 */
using System;

namespace RegistryInterface
{
    public partial class ConfigurationData
    {
        //retrieve the number of days to check if there are any updates available
        public int GetUpdateFrequency(Microsoft.Win32.RegistryKey baseRegistryKey, out string errorMessage)
        {
            // The out parameter is assigned first because C# needs it assigned on every path.
            // Leaving it empty also marks the one case where the key opened but the value was
            // absent. A caller who gets -1 with an empty message knows the setting is missing, not
            // unreadable.
            errorMessage = String.Empty;

            //request & store user/admin configuration & setting types from the registry
            Microsoft.Win32.RegistryKey pkeKey = null;
            // All three keys start as null so the finally block can tell which levels were
            // actually opened. A deeper level is never opened when its parent is missing or an
            // earlier call threw.
            Microsoft.Win32.RegistryKey installRootKey = null;
            Microsoft.Win32.RegistryKey installRootVersionKey = null;


            // This check runs before the try, so no key is open yet and the early return needs no
            // cleanup. The problem is logged twice, once as an error and once as a debug line
            // naming the method.
            if (baseRegistryKey == null)
            {
                errorMessage = "An error occurred while getting update frequency value.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within GetUpdateFrequency() is null");
                // This is the same -1 returned for a missing value, so only the non-empty
                // errorMessage tells this case apart.
                return -1;
            }
            // An exception from OpenSubKey, GetValue or the unboxing cast lands in one of the
            // typed catch blocks below. The finally block runs whether the method returns from
            // inside the try or falls through to the end.
            try
            {
                // The path opened is Software\ZalteLio-PKE\InstallRoot\<AssemblyVersion>, one
                // level at a time, so each level that is missing gets its own message. The read
                // methods ask only for ExecuteKey rights with a read-only subtree check, which
                // lets users without write access read settings.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                    System.Security.AccessControl.RegistryRights.ExecuteKey);
                // OpenSubKey returns null rather than throwing when the subkey does not exist, so
                // each level is tested before going deeper. A null at this first level skips to
                // the three-part message in the outermost else.
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot",
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, 
                        System.Security.AccessControl.RegistryRights.ExecuteKey);
                    if (installRootKey != null)
                    {
                        // The last level is named by IRUtils.AssemblyVersion, so which value is
                        // read depends on that string. A build with no subkey of that name gets
                        // the "Unable to open key" message below instead of a value.
                        installRootVersionKey = installRootKey.OpenSubKey(InstallRootUtilities.IRUtils.AssemblyVersion,
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, 
                            System.Security.AccessControl.RegistryRights.ExecuteKey);
                        if (installRootVersionKey != null)
                        {
                            // GetValue returns null for a value name that is not present. That
                            // case is handled here without any exception and without logging.
                            if (installRootVersionKey.GetValue("UpdateFrequency") != null)
                            {
                                // The cast unboxes, so it succeeds only when the stored object is
                                // a boxed Int32, which is how a REG_DWORD reads back. A string
                                // value such as "7" throws InvalidCastException, and the general
                                // catch turns it into -1 with the exception text. Returning from
                                // here still runs the finally block, so all three keys are closed.
                                return (int)installRootVersionKey.GetValue("UpdateFrequency");
                            }
                            else
                            {
                                // Missing value: -1 comes back with errorMessage still empty and
                                // nothing logged.
                                return -1;
                            }                            
                        }
                        else
                        {
                            // The open-failure branches only fill errorMessage. Unlike the catch
                            // blocks they write nothing to the logger, and control falls through
                            // to the final return of -1.
                            errorMessage = "Unable to open key: " + InstallRootUtilities.IRUtils.AssemblyVersion;
                        }
                    }
                    else
                    {
                        errorMessage = "Unable to open key: InstallRoot";
                    }
                }
                else
                {
                    // The user-facing text is built in three appends. This method itself only
                    // returns -1 afterwards; acting on the closing the text announces is left to
                    // whoever shows the message.
                    errorMessage = "InstallRoot cannot access the required registry values needed for application startup ";
                    errorMessage = errorMessage + "(Software\\ZalteLio-PKE). ";
                    errorMessage = errorMessage + "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }

            }
            catch (System.ArgumentNullException anEx)
            {
                // ArgumentNullException derives from ArgumentException, so it must be caught
                // first. In the reverse order the compiler rejects the second block as
                // unreachable.
                errorMessage = "An error occurred while retrieving the UpdateFrequency from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in the call OpenSubKey() within GetUpdateFrequency() is null: " + anEx.Message);
            }
            catch (System.ArgumentException anEx)
            {
                // Every typed catch writes the same user-facing text and differs only in its debug
                // line. The caller cannot tell the exception type from errorMessage; the log holds
                // that detail.
                errorMessage = "An error occurred while retrieving the UpdateFrequency from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", caused an exception in the call to OpenSubKey() within GetUpdateFrequency(). " + "Check to make sure the subkey name does not exceed the maximum length allowed (255 characters) or that the permissionCheck does not contain an invalid value: " + anEx.Message);
            }
            catch (System.ObjectDisposedException anEx)
            {
                errorMessage = "An error occurred while retrieving the UpdateFrequency from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in a call within GetUpdateFrequency() is closed and cannot be accessed: " + anEx.Message);
            }
            catch (System.Security.SecurityException anEx)
            {
                errorMessage = "An error occurred while retrieving the UpdateFrequency from the registry.";
                Logging.Logger.Error(errorMessage);
                // OpenSubKey can also throw SecurityException when the requested rights are
                // refused, so this handler covers permission problems at any of the three levels.
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in GetUpdateFrequency(): " + anEx.Message);
            }
            catch (System.UnauthorizedAccessException anEx)
            {
                errorMessage = "An error occurred while retrieving the UpdateFrequency from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have the necessary registry rights in GetUpdateFrequency(): " + anEx.Message);
            }
            catch (System.IO.IOException anEx)
            {
                // IOException is caught after the more specific handlers. Any I/O failure from the
                // registry calls ends here with -1.
                errorMessage = "An error occurred while retrieving the UpdateFrequency from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in the call to GetValue() within GetUpdateFrequency() has been marked for deletion: " + anEx.Message);
            }
            catch (Exception anEx)
            {
                // Only this catch-all appends the exception's own message to errorMessage. An
                // unforeseen failure, such as the InvalidCastException from the cast above,
                // reaches the caller with its text; message, source and stack trace go to the
                // debug log separately.
                errorMessage = "An unexpected error occurred while retrieving the UpdateFrequency from the registry: " + anEx.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + anEx.Message);
                Logging.Logger.Debug("Source: " + anEx.Source);
                Logging.Logger.Debug("Stack trace: " + anEx.StackTrace);
            }
            finally
            {
                // Each key is closed on its own and only if it was opened. On success all three
                // are non-null; after an early null or throw, only the levels reached before it
                // are.
                if (pkeKey != null) pkeKey.Close();
                if (installRootKey != null) installRootKey.Close();
                if (installRootVersionKey != null) installRootVersionKey.Close();
            }
            // Reached after any open failure or caught exception. Successful reads and the
            // missing-value case have already returned inside the try.
            return -1;
        }
        /// <summary>
        /// Writes PerformUpdateOnStartUp as a DWORD, 1 for true and 0 for false, and returns
        /// whether the write completed. For example, passing true stores 1, which
        /// GetPerformUpdateOnStartUp later returns as 1. On any failure it returns false with a
        /// message in errorMessage.
        /// </summary>
        public bool SetPerformUpdateOnStartUp(Microsoft.Win32.RegistryKey baseRegistryKey, bool performUpdateValue, out string errorMessage)
        {
            // retVal stays false on every path except the one where SetValue returns normally.
            // Open failures and catch blocks therefore only need to fall through to the final
            // return.
            bool retVal = false;
            errorMessage = String.Empty;

            Microsoft.Win32.RegistryKey pkeKey = null;
            Microsoft.Win32.RegistryKey installRootKey = null;
            Microsoft.Win32.RegistryKey installRootVersionKey = null;

            // Same guard as the getters, but the failure value here is false. Nothing is opened,
            // so no cleanup is needed.
            if (baseRegistryKey == null)
            {
                errorMessage = "An error occurred while setting perform update on startup value .";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within SetPerformUpdateOnStartUp() is null");
                return false;
            }
            try
            {
                // The setters ask for write rights and a read-write subtree check at every level.
                // Writing therefore needs more access than reading, because the getters request
                // only ExecuteKey with a read-only check.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree,
                    System.Security.AccessControl.RegistryRights.WriteKey);
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot",
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, 
                        System.Security.AccessControl.RegistryRights.WriteKey);
                    if (installRootKey != null)
                    {
                        installRootVersionKey = installRootKey.OpenSubKey(InstallRootUtilities.IRUtils.AssemblyVersion,
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree,
                            System.Security.AccessControl.RegistryRights.WriteKey);
                        if (installRootVersionKey != null)
                        {
                            // SetValue given an Int32 stores a REG_DWORD, the type the getters'
                            // (int) cast expects. A stored 1 or 0 therefore reads back as that
                            // same number rather than throwing.
                            if (performUpdateValue)
                            {
                                installRootVersionKey.SetValue("PerformUpdateOnStartUp", 1);
                            }
                            else
                            {
                                installRootVersionKey.SetValue("PerformUpdateOnStartUp", 0);
                            }
                            // retVal is set only after SetValue returns. If SetValue throws,
                            // control jumps to a catch block and the method returns false.
                            retVal = true;
                        }
                        else
                        {
                            // Returns false with this text. Like the getters' open-failure
                            // branches, this one writes nothing to the logger.
                            errorMessage = "Unable to open key: " + InstallRootUtilities.IRUtils.AssemblyVersion;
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
                    errorMessage = errorMessage + "(Software\\ZalteLio-PKE). ";
                    errorMessage = errorMessage + "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }

            }
            catch (System.ArgumentNullException anEx)
            {
                // The handlers match the getters' layout, but the debug text names calls within
                // this method as a whole, since either OpenSubKey or SetValue may have thrown.
                errorMessage = "An error occurred while setting the PerformUpdateOnStartUp in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in a call within SetPerformUpdateOnStartUp() is null: " + anEx.Message);
            }
            catch (System.ArgumentException anEx)
            {
                errorMessage = "An error occurred while setting the PerformUpdateOnStartUp in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in a call within SetPerformUpdateOnStartUp() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + anEx.Message);
            }
            catch (System.ObjectDisposedException anEx)
            {
                errorMessage = "An error occurred while setting the PerformUpdateOnStartUp in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within SetPerformUpdateOnStartUp() is closed and cannot be accessed: " + anEx.Message);
            }
            catch (System.Security.SecurityException anEx)
            {
                errorMessage = "An error occurred while setting the PerformUpdateOnStartUp in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetPerformUpdateOnStartUp(): " + anEx.Message);
            }
            catch (System.UnauthorizedAccessException anEx)
            {
                errorMessage = "An error occurred while setting the PerformUpdateOnStartUp in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within SetPerformUpdateOnStartUp() is read-only, and cannot be written to. " + "Check to make sure the key has been opened with write access: " + anEx.Message);
            }
            catch (System.IO.IOException anEx)
            {
                errorMessage = "An error occurred while setting the PerformUpdateOnStartUp in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within SetPerformUpdateOnStartUp(): " + anEx.Message);
            }
            catch (Exception anEx)
            {
                // The catch-all puts the exception text into errorMessage, so the caller sees the
                // underlying cause; retVal is still false.
                errorMessage = "An unexpected error occurred while setting the PerformUpdateOnStartUp in the registry: " + anEx.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + anEx.Message);
                Logging.Logger.Debug("Source: " + anEx.Source);
                Logging.Logger.Debug("Stack trace: " + anEx.StackTrace);
            }
            finally
            {
                // Keys are closed in the finally block even after a successful write, so no handle
                // outlives the call.
                if (pkeKey != null) pkeKey.Close();
                if (installRootKey != null) installRootKey.Close();
                if (installRootVersionKey != null) installRootVersionKey.Close();
            }
            // True only on the path through SetValue; every other path gives false.
            return retVal;
        }
        //determines if InstallRoot should check the Norritor site for updates on startup
        public int GetPerformUpdateOnStartUp(Microsoft.Win32.RegistryKey baseRegistryKey, out string errorMessage)
        {
            // Gives back whatever integer PerformUpdateOnStartUp holds, normally the 1 or 0
            // written by SetPerformUpdateOnStartUp, and -1 when the value is missing or anything
            // fails. A caller that tests only for 1 treats missing and failed reads the same as 0.
            errorMessage = String.Empty;

            //request & store user/admin configuration & setting types from the registry
            Microsoft.Win32.RegistryKey pkeKey = null;
            Microsoft.Win32.RegistryKey installRootKey = null;
            Microsoft.Win32.RegistryKey installRootVersionKey = null;

            // The null base key is rejected before the try, so the finally block is not involved
            // and -1 comes back at once.
            if (baseRegistryKey == null)
            {
                errorMessage = "An error occurred while getting perform update on start up.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within GetPerformUpdateOnStartUp() is null");
                return -1;
            }

            try
            {
                // The getters request only ExecuteKey with a read-only subtree check at each
                // level, so this read can succeed for a user who could not run the matching
                // setter.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                    System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot",
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, 
                        System.Security.AccessControl.RegistryRights.ExecuteKey);
                    if (installRootKey != null)
                    {
                        installRootVersionKey = installRootKey.OpenSubKey(InstallRootUtilities.IRUtils.AssemblyVersion, 
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                            System.Security.AccessControl.RegistryRights.ExecuteKey);
                        if (installRootVersionKey != null)
                        {
                            // A value name that is not present makes GetValue return null. That
                            // yields -1 without touching errorMessage or the log.
                            if (installRootVersionKey.GetValue("PerformUpdateOnStartUp") != null)
                            {
                                // This cast succeeds for the DWORD the setter writes. A value
                                // stored by other means as a string or another type throws
                                // InvalidCastException, which ends in the catch-all with -1.
                                return (int)installRootVersionKey.GetValue("PerformUpdateOnStartUp");
                            }
                            else
                            {
                                return -1;
                            }
                        }
                        else
                        {
                            // A missing subkey for the current assembly version is reported by
                            // name and not logged. The method then returns -1 after the finally
                            // block.
                            errorMessage = "Unable to open key: " + InstallRootUtilities.IRUtils.AssemblyVersion;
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
                    errorMessage = errorMessage + "(Software\\ZalteLio-PKE). ";
                    errorMessage = errorMessage + "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }

            }
            catch (System.ArgumentNullException anEx)
            {
                // ArgumentNullException must stay ahead of ArgumentException in this chain for the
                // same inheritance reason as in GetUpdateFrequency.
                errorMessage = "An error occurred while retrieving the PerformUpdateOnStartUp from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in the call OpenSubKey() within GetPerformUpdateOnStartUp() is null: " + anEx.Message);
            }
            catch (System.ArgumentException anEx)
            {
                errorMessage = "An error occurred while retrieving the PerformUpdateOnStartUp from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", caused an exception in the call to OpenSubKey() within GetPerformUpdateOnStartUp(). "
                        + "Check to make sure the subkey name does not exceed the maximum length allowed (255 characters) or that the permissionCheck does not contain an invalid value: " + anEx.Message);
            }
            catch (System.ObjectDisposedException anEx)
            {
                errorMessage = "An error occurred while retrieving the PerformUpdateOnStartUp from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in a call within GetPerformUpdateOnStartUp() is closed and cannot be accessed: " + anEx.Message);
            }
            catch (System.Security.SecurityException anEx)
            {
                errorMessage = "An error occurred while retrieving the PerformUpdateOnStartUp from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in GetPerformUpdateOnStartUp(): " + anEx.Message);
            }
            catch (System.UnauthorizedAccessException anEx)
            {
                errorMessage = "An error occurred while retrieving the PerformUpdateOnStartUp from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have the necessary registry rights in GetPerformUpdateOnStartUp(): " + anEx.Message);
            }
            catch (System.IO.IOException anEx)
            {
                errorMessage = "An error occurred while retrieving the PerformUpdateOnStartUp from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in the call to GetValue() within GetPerformUpdateOnStartUp() has been marked for deletion: " + anEx.Message);
            }
            catch (Exception anEx)
            {
                // Unforeseen exceptions, including a failed unboxing cast, are reported with their
                // own message appended, unlike the typed handlers above.
                errorMessage = "An unexpected error occurred while retrieving the PerformUpdateOnStartUp from the registry: " + anEx.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + anEx.Message);
                Logging.Logger.Debug("Source: " + anEx.Source);
                Logging.Logger.Debug("Stack trace: " + anEx.StackTrace);
            }
            finally
            {
                // Keys opened before the failure point are closed here; levels never reached are
                // still null and skipped.
                if (pkeKey != null) pkeKey.Close();
                if (installRootKey != null) installRootKey.Close();
                if (installRootVersionKey != null) installRootVersionKey.Close();
            }
            // Reached for open failures and caught exceptions; successful reads returned earlier
            // inside the try.
            return -1;
        }
        /// <summary>
        /// Writes DebugMode as a DWORD, 1 for true and 0 for false, under the same per-version key
        /// as the other settings. It returns true only when SetValue completes; otherwise it
        /// returns false with errorMessage filled.
        /// </summary>
        public bool SetDebugMode(Microsoft.Win32.RegistryKey baseRegistryKey, bool debugModeValue, out string errorMessage)
        {
            // retVal starts false and is changed only after a successful write, so every failure
            // path just falls through.
            bool retVal = false;
            errorMessage = String.Empty;

            Microsoft.Win32.RegistryKey pkeKey = null;
            Microsoft.Win32.RegistryKey installRootKey = null;
            Microsoft.Win32.RegistryKey installRootVersionKey = null;

            // The null base key is rejected before any key is opened, so there is nothing to close
            // on this early return.
            if (baseRegistryKey == null)
            {
                errorMessage = "An error occurred while setting debug mode.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within SetDebugMode() is null");
                return false;
            }
            try
            {
                // Write rights are requested at all three levels, as in SetPerformUpdateOnStartUp.
                // If any level is missing, nothing is written.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree,
                    System.Security.AccessControl.RegistryRights.WriteKey);
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot",
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, 
                        System.Security.AccessControl.RegistryRights.WriteKey);
                    if (installRootKey != null)
                    {
                        installRootVersionKey = installRootKey.OpenSubKey(InstallRootUtilities.IRUtils.AssemblyVersion, 
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, 
                            System.Security.AccessControl.RegistryRights.WriteKey);
                        if (installRootVersionKey != null)
                        {
                            // An Int32 passed to SetValue is stored as REG_DWORD. GetDebugMode's
                            // (int) cast then reads it back as 1 or 0 without an
                            // InvalidCastException.
                            if (debugModeValue)
                            {
                                installRootVersionKey.SetValue("DebugMode", 1);
                            }
                            else
                            {
                                installRootVersionKey.SetValue("DebugMode", 0);
                            }
                            // Reached only when SetValue did not throw. An exception there goes to
                            // a catch block and leaves retVal false.
                            retVal = true;
                        }
                        else
                        {
                            // Open-failure messages in the setters are not logged, so only the
                            // caller sees them.
                            errorMessage = "Unable to open key: " + InstallRootUtilities.IRUtils.AssemblyVersion;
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
                    errorMessage = errorMessage + "(Software\\ZalteLio-PKE). ";
                    errorMessage = errorMessage + "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }

            }
            catch (System.ArgumentNullException anEx)
            {
                // The typed handlers share one user-facing text, so the specific cause is only in
                // the debug log line.
                errorMessage = "An error occurred while setting the DebugMode in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in a call within SetDebugMode() is null: " + anEx.Message);
            }
            catch (System.ArgumentException anEx)
            {
                errorMessage = "An error occurred while setting the DebugMode in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in a call within SetDebugMode() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + anEx.Message);
            }
            catch (System.ObjectDisposedException anEx)
            {
                errorMessage = "An error occurred while setting the DebugMode in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within SetDebugMode() is closed and cannot be accessed: " + anEx.Message);
            }
            catch (System.Security.SecurityException anEx)
            {
                errorMessage = "An error occurred while setting the DebugMode in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetDebugMode(): " + anEx.Message);
            }
            catch (System.UnauthorizedAccessException anEx)
            {
                errorMessage = "An error occurred while setting the DebugMode in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within SetDebugMode() is read-only, and cannot be written to. " + "Check to make sure the key has been opened with write access: " + anEx.Message);
            }
            catch (System.IO.IOException anEx)
            {
                errorMessage = "An error occurred while setting the DebugMode in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within SetDebugMode(): " + anEx.Message);
            }
            catch (Exception anEx)
            {
                // The catch-all appends the exception's message, so the caller sees text that the
                // typed handlers would not show.
                errorMessage = "An unexpected error occurred while setting the DebugMode in the registry: " + anEx.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + anEx.Message);
                Logging.Logger.Debug("Source: " + anEx.Source);
                Logging.Logger.Debug("Stack trace: " + anEx.StackTrace);
            }
            finally
            {
                // The finally block closes whatever levels were opened, on success and failure
                // alike.
                if (pkeKey != null) pkeKey.Close();
                if (installRootKey != null) installRootKey.Close();
                if (installRootVersionKey != null) installRootVersionKey.Close();
            }
            // True only on the path where SetValue completed.
            return retVal;
        }
        /// <summary>
        /// Reads DebugMode and returns the stored integer, normally 1 or 0 from SetDebugMode. It
        /// returns -1 when the value is absent, when a key level is missing, or when any exception
        /// is caught. Example: after SetDebugMode(key, true, out m) under the same base key and
        /// version, this returns 1 with errorMessage empty.
        /// </summary>
        public int GetDebugMode(Microsoft.Win32.RegistryKey baseRegistryKey, out string errorMessage)
        {
            errorMessage = String.Empty;

            //request & store user/admin configuration & setting types from the registry
            Microsoft.Win32.RegistryKey pkeKey = null;
            Microsoft.Win32.RegistryKey installRootKey = null;
            Microsoft.Win32.RegistryKey installRootVersionKey = null;

            // Returns -1 before the try, with the null base key logged as both an error and a
            // debug line.
            if (baseRegistryKey == null)
            {
                errorMessage = "An error occurred while getting debug mode value.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within GetDebugMode() is null");
                return -1;
            }
            try
            {
                // The read-only open at each level matches the other getters. A missing first
                // level gives the long three-part message, a deeper one the short "Unable to open
                // key" text.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                    System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", 
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, 
                        System.Security.AccessControl.RegistryRights.ExecuteKey);
                    if (installRootKey != null)
                    {
                        installRootVersionKey = installRootKey.OpenSubKey(InstallRootUtilities.IRUtils.AssemblyVersion, 
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, 
                            System.Security.AccessControl.RegistryRights.ExecuteKey);
                        if (installRootVersionKey != null)
                        {
                            // An absent value returns null here. The method then gives -1 and
                            // leaves errorMessage empty, which is how callers can tell "not set"
                            // from "could not read".
                            if (installRootVersionKey.GetValue("DebugMode") != null)
                            {
                                // The unboxing cast requires a stored Int32. A string stored under
                                // DebugMode throws InvalidCastException, which is handled by the
                                // catch-all.
                                return (int)installRootVersionKey.GetValue("DebugMode");
                            }
                            else
                            {
                                // -1 for a missing value, with no log entry.
                                return -1;
                            }
                        }
                        else
                        {
                            // Reported without logging. Control then reaches the finally block and
                            // the final return of -1.
                            errorMessage = "Unable to open key: " + InstallRootUtilities.IRUtils.AssemblyVersion;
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
                    errorMessage = errorMessage + "(Software\\ZalteLio-PKE). ";
                    errorMessage = errorMessage + "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }
            }
            catch (System.ArgumentNullException anEx)
            {
                // This handler must stay ahead of the ArgumentException handler, since
                // ArgumentNullException derives from it.
                errorMessage = "An error occurred while retrieving the DebugMode from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in the call OpenSubKey() within GetDebugMode() is null: " + anEx.Message);
            }
            catch (System.ArgumentException anEx)
            {
                errorMessage = "An error occurred while retrieving the DebugMode from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", caused an exception in the call to OpenSubKey() within GetDebugMode(). " + "Check to make sure the subkey name does not exceed the maximum length allowed (255 characters) or that the permissionCheck does not contain an invalid value: " + anEx.Message);
            }
            catch (System.ObjectDisposedException anEx)
            {
                errorMessage = "An error occurred while retrieving the DebugMode from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in a call within GetDebugMode() is closed and cannot be accessed: " + anEx.Message);
            }
            catch (System.Security.SecurityException anEx)
            {
                errorMessage = "An error occurred while retrieving the DebugMode from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in GetDebugMode(): " + anEx.Message);
            }
            catch (System.UnauthorizedAccessException anEx)
            {
                errorMessage = "An error occurred while retrieving the DebugMode from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have the necessary registry rights in GetDebugMode(): " + anEx.Message);
            }
            catch (System.IO.IOException anEx)
            {
                errorMessage = "An error occurred while retrieving the DebugMode from the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in the call to GetValue() within GetDebugMode() has been marked for deletion: " + anEx.Message);
            }
            catch (Exception anEx)
            {
                // The catch-all appends the exception's message to errorMessage and writes
                // message, source and stack trace to the debug log.
                errorMessage = "An unexpected error occurred while retrieving the DebugMode from the registry: " + anEx.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + anEx.Message);
                Logging.Logger.Debug("Source: " + anEx.Source);
                Logging.Logger.Debug("Stack trace: " + anEx.StackTrace);
            }
            finally
            {
                // Closes the levels that were opened; null entries mark levels never reached.
                if (pkeKey != null) pkeKey.Close();
                if (installRootKey != null) installRootKey.Close();
                if (installRootVersionKey != null) installRootVersionKey.Close();
            }
            // Shared failure result for open failures and caught exceptions.
            return -1;
        }
        /// <summary>
        /// Stores logLevelValue as a string value named LogLevel under the per-version key. The
        /// text is written as given, with no check of its content. Returns true only when SetValue
        /// completes; otherwise false with errorMessage filled.
        /// </summary>
        public bool SetLogLevel(Microsoft.Win32.RegistryKey baseRegistryKey, string logLevelValue, out string errorMessage)
        {
            // retVal changes only after the write succeeds, so every other path returns false.
            bool retVal = false;
            errorMessage = String.Empty;
            Microsoft.Win32.RegistryKey pkeKey = null;
            Microsoft.Win32.RegistryKey installRootKey = null;
            Microsoft.Win32.RegistryKey installRootVersionKey = null;

            // A null base key fails here before the try, returning false with an error and a debug
            // log entry.
            if (baseRegistryKey == null)
            {
                errorMessage = "An error occurred while setting log level.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The baseRegistryKey used in a call within SetLogLevel() is null");
                return false;
            }
            try
            {
                // Write rights are requested at every level, as in the other setters. The write
                // happens only if all three levels open.
                pkeKey = baseRegistryKey.OpenSubKey("Software\\ZalteLio-PKE",
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree,
                    System.Security.AccessControl.RegistryRights.WriteKey);
                if (pkeKey != null)
                {
                    installRootKey = pkeKey.OpenSubKey("InstallRoot", 
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree,
                        System.Security.AccessControl.RegistryRights.WriteKey);
                    if (installRootKey != null)
                    {
                        installRootVersionKey = installRootKey.OpenSubKey(InstallRootUtilities.IRUtils.AssemblyVersion, 
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, 
                            System.Security.AccessControl.RegistryRights.WriteKey);
                        if (installRootVersionKey != null)
                        {
                            // A string passed to SetValue is stored as a REG_SZ, not a DWORD, so
                            // this value cannot be read back with the (int) cast the other getters
                            // use. A null logLevelValue makes SetValue throw
                            // ArgumentNullException, which is caught below and yields false.
                            installRootVersionKey.SetValue("LogLevel", logLevelValue);
                            // Reached only if SetValue returned normally.
                            retVal = true;
                        }
                        else
                        {
                            // The missing-version message is returned to the caller without being
                            // logged.
                            errorMessage = "Unable to open key: " + InstallRootUtilities.IRUtils.AssemblyVersion;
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
                    errorMessage = errorMessage + "(Software\\ZalteLio-PKE). ";
                    errorMessage = errorMessage + "This is likely due to the current user having insufficient privileges. InstallRoot will close after this message is dismissed.";
                }

            }
            catch (System.ArgumentNullException anEx)
            {
                // This handler catches a null logLevelValue rejected by SetValue as well as a null
                // passed to OpenSubKey. It must precede the ArgumentException handler.
                errorMessage = "An error occurred while setting the LogLevel in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in a call within SetLogLevel() is null: " + anEx.Message);
            }
            catch (System.ArgumentException anEx)
            {
                errorMessage = "An error occurred while setting the LogLevel in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The argument, " + anEx.ParamName + ", in a call within SetLogLevel() exceeds the maximum character length allowed (255 characters), is an unsupported data type, or contains an invalid value: " + anEx.Message);
            }
            catch (System.ObjectDisposedException anEx)
            {
                errorMessage = "An error occurred while setting the LogLevel in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("A RegistryKey used in a call within SetLogLevel() is closed and cannot be accessed: " + anEx.Message);
            }
            catch (System.Security.SecurityException anEx)
            {
                errorMessage = "An error occurred while setting the LogLevel in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The process does not have adequate permissions to access the registry in SetLogLevel(): " + anEx.Message);
            }
            catch (System.UnauthorizedAccessException anEx)
            {
                errorMessage = "An error occurred while setting the LogLevel in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("The RegistryKey used in SetValue() within SetLogLevel() is read-only, and cannot be written to. " + "Check to make sure the key has been opened with write access: " + anEx.Message);
            }
            catch (System.IO.IOException anEx)
            {
                errorMessage = "An error occurred while setting the LogLevel in the registry.";
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("An I/O Exception has occurred while calling SetValue() within SetLogLevel(): " + anEx.Message);
            }
            catch (Exception anEx)
            {
                // As in the other catch-all blocks, the exception's own message is appended, so
                // the caller sees the underlying text.
                errorMessage = "An error occurred while setting the LogLevel in the registry: " + anEx.Message;
                Logging.Logger.Error(errorMessage);
                Logging.Logger.Debug("Caught an unexpected exception:");
                Logging.Logger.Debug("Message: " + anEx.Message);
                Logging.Logger.Debug("Source: " + anEx.Source);
                Logging.Logger.Debug("Stack trace: " + anEx.StackTrace);
            }
            finally
            {
                // The finally block closes each opened level whether or not the write succeeded.
                if (pkeKey != null) pkeKey.Close();
                if (installRootKey != null) installRootKey.Close();
                if (installRootVersionKey != null) installRootVersionKey.Close();
            }
            // True only when the string was written; every failure path returns false.
            return retVal;
        }
    }
}
