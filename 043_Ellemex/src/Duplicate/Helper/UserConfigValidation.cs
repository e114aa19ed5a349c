/*
 * Keeps the per-user user.config files readable across version changes and corruption.
 * ValidateAndUpgradeConfigFiles finds the user.config files under the folder that holds the
 * current version's folder. It moves any file that does not parse aside with a .old suffix, then
 * seeds a missing current-version file from the newest remaining one. RepairCorruptedUserConfig
 * and SafeSave handle ConfigurationErrorsException by pulling the offending file name out of the
 * exception, moving that user.config aside and trying again. Upgrade uses ReadSettings and
 * WriteSettings to copy a fixed list of named settings from another program folder into the live
 * settings and save them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ellemex.DuplicateManager;
using Ellemex.MediaLibrary;
using ConfigurationSection = System.Configuration.ConfigurationSection;
using Path = System.IO.Path;
using Directory = System.IO.Directory;

namespace Ellemex.Duplicate.Helper
{
    public static class UserConfigValidation
    {
        /// <summary>
        /// This suffix names a moved-aside file. ValidateAndUpgradeConfigFiles also treats an
        /// existing localFile plus this suffix as a reason not to seed a new copy.
        /// </summary>
        private const string BackupFileExtension = ".old";

        /// <summary>
        /// Reads the whole file only to detect malformed XML, and the content is discarded. On
        /// XmlException the file is moved aside before the error is traced, so later reads do not
        /// hit the malformed file. A null path throws, and a missing file is only traced.
        /// </summary>
        private static void ValidateFileXMLStructure(string configFile)
        {
            if (configFile == null)
                throw new ArgumentNullException("configFile");

            if (File.Exists(configFile))
            {
                try
                {
                    // The empty loop body is deliberate: Read advances through every node and
                    // throws at the first well-formedness error.
                    using (var reader = XmlReader.Create(configFile))
                        while (reader.Read())
                        {
                        }
                }
                catch (XmlException xe)
                {
                    // An exception from this move is not caught here. It reaches the outer catch
                    // in ValidateAndUpgradeConfigFiles, which stops checking the remaining files.
                    RemoveConfigFile(configFile);
                    Trace.TraceError(xe.ToString());
                }
            }
            else
            {
                Trace.TraceInformation("Could not find config file. Skipped checking for invalid XML in user.config");
            }
        }

        /// <summary>
        /// The order matters here. Every file is validated first, so a malformed file has already
        /// been renamed and the File.Exists filter below leaves it out when choosing the upgrade
        /// source.
        /// </summary>
        public static void ValidateAndUpgradeConfigFiles()
        {
            try
            {
                //Find out the version of the currently running program and figure out
                //what the path for its config file should be
                var localFile = GetLocalConfigFilename();
                var configDir = Path.GetDirectoryName(localFile);
                var userConfigDir = Path.GetDirectoryName(configDir);
                // The search is recursive over every version folder, so the current version's own
                // file is included when it exists.
                var configFiles = FindAllConfigFiles(userConfigDir);
                foreach (var file in configFiles)
                {
                    ValidateFileXMLStructure(file);
                }

                //If there's not already a config file for the currently running version of the application,
                //then are previous versions of the config file to work with?
                if (!File.Exists(localFile) && !File.Exists(localFile + BackupFileExtension))
                {
                    string previousConfig =
                        configFiles.Where(File.Exists).OrderByDescending((string file) => { return GetVersionFromConfigFilePath(file); })
                            .FirstOrDefault();
                    //If there are previous versions, use the newest one as a the source for upgrading
                    if (previousConfig != null)
                    {
                        //Create current version's folder
                        Directory.CreateDirectory(configDir);
                        //Copy the file
                        File.Copy(previousConfig, localFile);
                        // The copied file's stored window rectangle is zeroed, and its other
                        // settings are kept as copied.
                        ResetWindowStartupRectangle(localFile);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure ends the whole step and is only traced, including a reflection
                // failure in GetLocalConfigFilename.
                MHStackTrace.Instance.Trace(e);
            }
        }

        /// <summary>
        /// Rewrites the file in place through a single read/write stream rather than writing a new
        /// file. Only XmlException is caught here; I/O errors reach the caller's catch.
        /// </summary>
        private static void ResetWindowStartupRectangle(string configFile)
        {
            try
            {
                using (var settingsFile = FileOperations.Open(configFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Delete))
                {
                    XDocument configDoc = XDocument.Load(settingsFile);
                    // With no root element there is nothing to change, and the file is left
                    // untouched.
                    if (configDoc.Root == null)
                    {
                        return;
                    }
                    // The XPath is absolute from the document node, so it matches even though it
                    // is called on Root. No match leaves the file unchanged.
                    var windowStartupRectangleSetting =
                        configDoc.Root.XPathSelectElement(
                            "/configuration/userSettings/Elnolin.Properties.Settings/setting[@name=\"WindowStartupRectangle\"]/value");
                    if (windowStartupRectangleSetting != null)
                    {
                        windowStartupRectangleSetting.Value = "0, 0, 0, 0";
                        // Both steps are needed. The rewrite must start at byte 0, and SetLength
                        // cuts off the old tail bytes when the new XML is shorter than what was
                        // there before.
                        settingsFile.Position = 0;
                        configDoc.Save(settingsFile);
                        settingsFile.SetLength(settingsFile.Position);
                    }
                }
            }
            catch (XmlException xe)
            {
                Trace.TraceError(xe.ToString());
            }
        }

        private static Version GetVersionFromConfigFilePath(string filePath)
        {
            try
            {
                return new Version(Path.GetFileName(Path.GetDirectoryName(filePath)));
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
                return new Version();
            }
        }

        /// <summary>
        /// A missing or unreadable directory is traced and yields an empty array, so callers' loops
        /// simply do nothing.
        /// </summary>
        private static string[] FindAllConfigFiles(string userConfigDir)
        {
            try
            {
                return Directory.GetFiles(userConfigDir, "user.config", SearchOption.AllDirectories);
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }
            return new string[0];
        }

        /// <summary>
        /// Any earlier backup is deleted first because File.Move throws when the destination
        /// exists, so only the latest bad copy is kept. Errors such as a missing source file
        /// propagate to the caller.
        /// </summary>
        public static void RemoveConfigFile(string filePath)
        {
            var dstPath = filePath + BackupFileExtension;
            if (File.Exists(dstPath))
                File.Delete(dstPath);
            File.Move(filePath, dstPath);
        }

        /// <summary>
        /// Opens the per-user configuration and walks every settings section to force it to be
        /// read. Each pass that moves a bad user.config aside continues and re-opens, so a further
        /// corrupted file can surface on the next pass. Every other outcome reaches a break:
        /// success, an unrelated error, a file that is not user.config, or a failed move. At most
        /// four files are moved aside per call.
        /// </summary>
        public static void RepairCorruptedUserConfig()
        {
            for (var i = 0; i < 4; i++)
            {
                try
                {
                    var sectionGroup =
                        ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal)
                            .SectionGroups["userSettings"];
                    if (sectionGroup != null)
                    {
                        // Enumerating the sections and their SettingElement entries makes their
                        // content be read, which is where corrupt XML raises
                        // ConfigurationErrorsException.
                        foreach (var config in sectionGroup.Sections)
                        {
                            var y = config as ClientSettingsSection;
                            if (y != null)
                            {
                                foreach (var yy in y.Settings)
                                {
                                    var set = (SettingElement) yy;
                                }
                            }
                        }
                    }
                }
                catch (ConfigurationErrorsException e)
                {
                    var filename = GetConfigErrorFilename(e);

                    // Only an existing file named user.config is moved. Errors that point at
                    // another file, or give no file name, are traced and end the loop.
                    if (string.IsNullOrEmpty(filename) || !File.Exists(filename) || !IsUserConfigFile(filename))
                    {
                        MHStackTrace.Instance.Trace(e);
                        break;
                    }

                    try
                    {
                        RemoveConfigFile(filename);
                        Trace.TraceError("Removed corrupted user.config: " + filename);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }

                    break;
                }
                catch (Exception e)
                {
                    MHStackTrace.Instance.Trace(e);
                }

                break;
            }
        }

        /// <summary>
        /// Returns true when the save succeeds, either at once or on a single retry. The retry runs
        /// even when nothing was moved, for example when there is no file name or the file is not
        /// user.config. A second failure is traced and gives false, and a non-configuration
        /// exception on the first attempt gives false with no retry.
        /// </summary>
        public static bool SafeSave()
        {
            try
            {
                Properties.Settings.Default.Save();
                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                var filename = GetConfigErrorFilename(e);
                if (!string.IsNullOrEmpty(filename) && File.Exists(filename) && IsUserConfigFile(filename))
                {
                    try
                    {
                        RemoveConfigFile(filename);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                    }
                }

                try
                {
                    Properties.Settings.Default.Save();
                    return true;
                }
                catch (Exception ex2)
                {
                    MHStackTrace.Instance.Trace(ex2);
                }
            }
            catch (Exception e)
            {
                MHStackTrace.Instance.Trace(e);
            }

            return false;
        }

        /// <summary>
        /// Walks the exception and its InnerException chain. At each ConfigurationErrorsException
        /// it prefers the exception's own Filename, then the first entry in Errors that has one.
        /// Example: a plain exception wrapping a ConfigurationErrorsException with Filename set
        /// yields that name. The result is null when nothing in the chain names a file.
        /// </summary>
        private static string GetConfigErrorFilename(Exception exception)
        {
            while (exception != null)
            {
                var configurationErrors = exception as ConfigurationErrorsException;
                if (configurationErrors != null)
                {
                    if (!string.IsNullOrEmpty(configurationErrors.Filename))
                    {
                        return configurationErrors.Filename;
                    }

                    foreach (ConfigurationException configurationError in configurationErrors.Errors)
                    {
                        if (configurationError != null && !string.IsNullOrEmpty(configurationError.Filename))
                        {
                            return configurationError.Filename;
                        }
                    }
                }

                exception = exception.InnerException;
            }

            return null;
        }

        /// <summary>
        /// Compares only the last path segment, case-insensitively, so "USER.CONFIG" matches but
        /// "user.config.old" does not.
        /// </summary>
        private static bool IsUserConfigFile(string path)
        {
            return string.Equals(Path.GetFileName(path), "user.config", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the per-user local config path by reflection on the non-public
        /// System.Configuration.ClientConfigPaths type. It reads the static Current instance, then
        /// that instance's LocalConfigFilename. If the type or a property is not found, a null is
        /// dereferenced and the method throws. Both callers catch this in their outer try.
        /// </summary>
        private static string GetLocalConfigFilename()
        {
            Trace.WriteLine("------------------------a------------------------");
            Type appconfigConfigurationFactory =
                typeof (Configuration).Assembly.GetType("System.Configuration.ClientConfigPaths");
            Trace.WriteLine("------------------------b------------------------");
            PropertyInfo CurrentPropertyInfo = appconfigConfigurationFactory.GetProperty("Current",
                BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
            Trace.WriteLine("------------------------c------------------------");
            var configPaths = CurrentPropertyInfo.GetValue(null, null);
            Trace.WriteLine("------------------------d------------------------");
            PropertyInfo appconfigLocalFilenamePropertyInfo = appconfigConfigurationFactory.GetProperty(
                "LocalConfigFilename",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            Trace.WriteLine("------------------------e------------------------");
            return (string) appconfigLocalFilenamePropertyInfo.GetValue(configPaths, null);
        }

        /// <summary>
        /// Looks in LocalApplicationData\Ellemex_AG for folders starting with "Duplicate.exe" and
        /// takes the highest version subfolder among them. Its whitelisted settings are copied only
        /// when it lies in a different folder from the current config and is older than the running
        /// version. Every failure is swallowed.
        /// </summary>
        public static void Upgrade()
        {
            try
            {
                var userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Ellemex_AG");
                if (Directory.Exists(userPath))
                {
                    Version srcVersion = new Version("0.0.0.0");
                    string srcPath = string.Empty;
                    var programDirs = Directory.EnumerateDirectories(userPath).Where(it => Path.GetFileName(it).StartsWith("Duplicate.exe"));
                    foreach (var programDir in programDirs)
                    {
                        foreach (var dir in Directory.EnumerateDirectories(programDir))
                        {
                            // A subfolder whose name is not a version string throws here, which
                            // ends the whole upgrade through the outer catch.
                            Version v = new Version(Path.GetFileName(dir));
                            if (v > srcVersion)
                            {
                                srcVersion = v;
                                // This records the program folder, not the version folder; the
                                // version is appended again when the source path is built.
                                srcPath = programDir;
                            }
                        }
                    }
                    if (srcPath != string.Empty)
                    {
                        var localFile = GetLocalConfigFilename();
                        var userConfigDir = Path.GetDirectoryName(Path.GetDirectoryName(localFile));
                        var configFiles = FindAllConfigFiles(userConfigDir);
                        Version localVersion = GetVersionFromConfigFilePath(localFile);

                        if (srcPath == userConfigDir || localVersion <= srcVersion)
                            return;
                        var srcFilePath = srcPath + @"\" + srcVersion.ToString() + @"\" + "user.config";
                        if (File.Exists(srcFilePath))
                        {
                            var settings = ReadSettings(srcFilePath);
                            if (DuplicateHelper.IsNullOrEmpty(settings))
                                return;
                            WriteSettings(settings);
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }           
        }

        /// <summary>
        /// These are the only setting names ReadSettings copies; any other setting in the source
        /// file is ignored.
        /// </summary>
        private static List<string> userSettings = new List<string>()
        {
            "IsIgnoreImages",
            "IgnoreMinImageSize",
            "IsPermanentlyDelete",
            "TemporaryFolder",
            "IsShowNetworkDrives",
            "IsShowNetwork",
            "IsShowBalloonTip",
            "IsShowHiddenMessages",
            "GAClientId",
            "SelectedKeepDuplicateType",
            "PopUpSettingSimilarityWithDate",
            "IsSettingUpgraded",
            "IsShowRemoveSubFolderDialogWarning",
            "IsShowAddSubFolderDialogWarning",
            "IsShowGoBackHomeViewWarning",
            "IsShowAddSameFolderDialogWarning",
            "LastViewMode",
            "LastSimilarSubViewMode",
            "IsShowCancelSimilarWarning",
            "IsShowCancelDialogScanning",
            "IsShowClosingMainWindow"
        };

        /// <summary>
        /// Reads only the Ellemex.Duplicate.Properties.Settings section and returns null when it or
        /// userSettings is missing. Malformed XML throws, and a repeated setting name throws in
        /// Add.
        /// </summary>
        public static Dictionary<string, string> ReadSettings(string configFile)
        {
            var settings = new Dictionary<string, string>();
            var xDocument = new XmlDocument();
            xDocument.Load(configFile);
            // The lookup is relative to the root element, so only a userSettings element that is a
            // direct child of it matches.
            var userSettingNode = xDocument.DocumentElement.SelectSingleNode("userSettings");
            if (userSettingNode == null)
                return null;
            var namespaceString = "Ellemex.Duplicate.Properties.Settings";
            var dpSetting = userSettingNode.SelectSingleNode(namespaceString);
            if (dpSetting == null)
                return null;
            // GetElementsByTagName searches all descendants of the section, not only its direct
            // children.
            foreach (XmlElement entryNode in ((XmlElement) dpSetting).GetElementsByTagName("setting"))
            {
                var key = entryNode.GetAttribute("name");
                // A setting element without a value child makes SelectSingleNode return null, and
                // this line then throws.
                var value = entryNode.SelectSingleNode("value").InnerText;
                if (userSettings.Contains(key))
                    settings.Add(key, value);
            }
            return settings;
        }

        /// <summary>
        /// Maps each name onto its typed property. Booleans become true only for the exact text
        /// "True", so "true" or "1" set false. Strings are copied as they are, and a number that
        /// fails to parse leaves the current value. Unknown names are skipped, and one Save at the
        /// end persists all changes.
        /// </summary>
        public static void WriteSettings(Dictionary<string, string> settings)
        {
            foreach (var kvp in settings)
            {
                var key = kvp.Key;
                var label = kvp.Value;
                switch (key)
                {
                    case "IsIgnoreImages":
                        if (label == "True")
                            Properties.Settings.Default.IsIgnoreImages = true;
                        else
                            Properties.Settings.Default.IsIgnoreImages = false;
                        break;
                    case "IgnoreMinImageSize":
                        try
                        {
                            // int.Parse uses the current culture; a failure keeps the current
                            // value.
                            Properties.Settings.Default.IgnoreMinImageSize = int.Parse(label);
                        }
                        catch (Exception e)
                        {
                        }
                        break;
                    case "IsPermanentlyDelete":
                        if (label == "True")
                            Properties.Settings.Default.IsPermanentlyDelete = true;
                        else
                            Properties.Settings.Default.IsPermanentlyDelete = false;
                        break;
                    case "TemporaryFolder":
                        Properties.Settings.Default.TemporaryFolder = label;
                        break;
                    case "IsShowNetworkDrives":
                        if (label == "True")
                            Properties.Settings.Default.IsShowNetworkDrives = true;
                        else
                            Properties.Settings.Default.IsShowNetworkDrives = false;
                        break;
                    case "IsShowNetwork":
                        if (label == "True")
                            Properties.Settings.Default.IsShowNetwork = true;
                        else
                            Properties.Settings.Default.IsShowNetwork = false;
                        break;
                    case "IsShowBalloonTip":
                        if (label == "True")
                            Properties.Settings.Default.IsShowBalloonTip = true;
                        else
                            Properties.Settings.Default.IsShowBalloonTip = false;
                        break;
                    case "IsShowHiddenMessages":
                        if (label == "True")
                            Properties.Settings.Default.IsShowHiddenMessages = true;
                        else
                            Properties.Settings.Default.IsShowHiddenMessages = false;
                        break;
                    case "IsSaveLogFile":
                        if (label == "True")
                            Properties.Settings.Default.IsSaveLogFile = true;
                        else
                            Properties.Settings.Default.IsSaveLogFile = false;
                        break;
                    case "GAClientId":
                        Properties.Settings.Default.GAClientId = label;
                        break;
                    case "SelectedKeepDuplicateType":
                        Properties.Settings.Default.SelectedKeepDuplicateType = label;
                        break;
                    case "PopUpSettingSimilarityWithDate":
                        try
                        {
                            // The stored value is in invariant format. A failure
                            // keeps the current value.
                            Properties.Settings.Default.PopUpSettingSimilarityWithDate = float.Parse(label, CultureInfo.InvariantCulture);
                        }
                        catch (Exception e)
                        {
                        }
                        break;
                    case "IsSettingUpgraded":
                        if (label == "True")
                            Properties.Settings.Default.IsSettingUpgraded = true;
                        else
                            Properties.Settings.Default.IsSettingUpgraded = false;
                        break;
                    case "IsShowRemoveSubFolderDialogWarning":
                        if (label == "True")
                            Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning = true;
                        else
                            Properties.Settings.Default.IsShowRemoveSubFolderDialogWarning = false;
                        break;
                    case "IsShowAddSubFolderDialogWarning":
                        if (label == "True")
                            Properties.Settings.Default.IsShowAddSubFolderDialogWarning = true;
                        else
                            Properties.Settings.Default.IsShowAddSubFolderDialogWarning = false;
                        break;
                    case "IsShowGoBackHomeViewWarning":
                        if (label == "True")
                            Properties.Settings.Default.IsShowGoBackHomeViewWarning = true;
                        else
                            Properties.Settings.Default.IsShowGoBackHomeViewWarning = false;
                        break;
                    case "IsShowAddSameFolderDialogWarning":
                        if (label == "True")
                            Properties.Settings.Default.IsShowAddSameFolderDialogWarning = true;
                        else
                            Properties.Settings.Default.IsShowAddSameFolderDialogWarning = false;
                        break;
                    case "LastViewMode":
                        Properties.Settings.Default.LastViewMode = label;
                        break;
                    case "LastSimilarSubViewMode":
                        Properties.Settings.Default.LastSimilarSubViewMode = label;
                        break;
                    case "IsShowCancelSimilarWarning":
                        if (label == "True")
                            Properties.Settings.Default.IsShowCancelSimilarWarning = true;
                        else
                            Properties.Settings.Default.IsShowCancelSimilarWarning = false;
                        break;
                    case "IsShowCancelDialogScanning":
                        if (label == "True")
                            Properties.Settings.Default.IsShowCancelDialogScanning = true;
                        else
                            Properties.Settings.Default.IsShowCancelDialogScanning = false;
                        break;
                    case "IsShowClosingMainWindow":
                        if (label == "True")
                        {
                            Properties.Settings.Default.IsShowClosingMainWindow = true;
                        }
                        else
                        {
                            Properties.Settings.Default.IsShowClosingMainWindow = false;
                        }
                        break;
                }
            }
            // This call is not guarded; a failure propagates to the caller, and Upgrade swallows
            // it.
            Properties.Settings.Default.Save();
        }

    }
}
