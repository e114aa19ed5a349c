/*
 * Answers whether other applications of the family are installed or running, and starts them, all
 * through the catalogue object that SEFactory returns. Every query goes through GetProgramPath,
 * which keeps a program path only when the catalogue lists the id and the file is on disk, so
 * "installed" means both. The id arrays are ordered newest first. Any over an array therefore both
 * tests for any release and, in LaunchNewest, starts the newest release that launches. Launch
 * quotes the arguments and hands them to Start, which runs the program directly, and the running
 * checks match processes by program file name. Every catalogue instance is created for
 * CurrentAppId, so it should be set before the first query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ellemex.License;
using SolutionExplorerCLI;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Asks the maker's catalogue of installed applications (Solution Explorer) whether the other
    /// applications are installed or running, and starts them with arguments. An application counts
    /// as installed when the catalogue has it and its program file exists; where several releases
    /// can do the job, the newest installed one is used.
    /// </summary>
    public static class SolutionExplorerHelper
    {
        /// <summary>
        /// Newest release first, each VL id right after its year's id. LaunchNewest and the Any
        /// checks rely on this order, so a newer release belongs at the front; Recode16 stays last.
        /// </summary>
        private static readonly EllemexApplicationId[] RecodeIds =
        {
            EllemexApplicationId.EllemexApp_EllemexRecode2028, EllemexApplicationId.EllemexApp_EllemexRecode2027, EllemexApplicationId.EllemexApp_EllemexRecode2027VL,
            EllemexApplicationId.EllemexApp_EllemexRecode2026, EllemexApplicationId.EllemexApp_EllemexRecode2025, EllemexApplicationId.EllemexApp_EllemexRecode2024,
            EllemexApplicationId.EllemexApp_EllemexRecode2023, EllemexApplicationId.EllemexApp_EllemexRecode2022, EllemexApplicationId.EllemexApp_EllemexRecode2021,
            EllemexApplicationId.EllemexApp_EllemexRecode2020, EllemexApplicationId.EllemexApp_EllemexRecode2020VL, EllemexApplicationId.EllemexApp_EllemexRecode2019,
            EllemexApplicationId.EllemexApp_EllemexRecode2018, EllemexApplicationId.EllemexApp_EllemexRecode2017, EllemexApplicationId.EllemexApp_EllemexRecode2016,
            EllemexApplicationId.EllemexApp_EllemexRecode16,
        };

        /// <summary>
        /// Same newest-first order as RecodeIds. IsEllemexVideoSupportAdvanceEditing treats every
        /// entry here except the 2018 one as able to take advanced editing, so a release added to
        /// this array counts there automatically.
        /// </summary>
        private static readonly EllemexApplicationId[] VideoIds =
        {
            EllemexApplicationId.EllemexApp_EllemexVideo2028, EllemexApplicationId.EllemexApp_EllemexVideo2027, EllemexApplicationId.EllemexApp_EllemexVideo2027VL,
            EllemexApplicationId.EllemexApp_EllemexVideo2026, EllemexApplicationId.EllemexApp_EllemexVideo2025, EllemexApplicationId.EllemexApp_EllemexVideo2024,
            EllemexApplicationId.EllemexApp_EllemexVideo2023, EllemexApplicationId.EllemexApp_EllemexVideo2022, EllemexApplicationId.EllemexApp_EllemexVideo2021,
            EllemexApplicationId.EllemexApp_EllemexVideo2020, EllemexApplicationId.EllemexApp_EllemexVideo2020VL, EllemexApplicationId.EllemexApp_EllemexVideo2019,
            EllemexApplicationId.EllemexApp_EllemexVideo2018,
        };

        /// <summary>
        /// Newest first; used both for the any-release check and to pick which MediaHome release
        /// LaunchEllemexMediaHome starts.
        /// </summary>
        private static readonly EllemexApplicationId[] MediaHomeIds =
        {
            EllemexApplicationId.EllemexApp_EllemexMediaHome2028, EllemexApplicationId.EllemexApp_EllemexMediaHome2027, EllemexApplicationId.EllemexApp_EllemexMediaHome2027VL,
            EllemexApplicationId.EllemexApp_EllemexMediaHome2026, EllemexApplicationId.EllemexApp_EllemexMediaHome2025, EllemexApplicationId.EllemexApp_EllemexMediaHome2024,
            EllemexApplicationId.EllemexApp_EllemexMediaHome2023, EllemexApplicationId.EllemexApp_EllemexMediaHome2022, EllemexApplicationId.EllemexApp_EllemexMediaHome2021,
            EllemexApplicationId.EllemexApp_EllemexMediaHome2020, EllemexApplicationId.EllemexApp_EllemexMediaHome2020VL, EllemexApplicationId.EllemexApp_EllemexMediaHome2019,
            EllemexApplicationId.EllemexApp_EllemexMediaHome2018, EllemexApplicationId.EllemexApp_EllemexMediaHome2017,
        };

        /// <summary>
        /// Newest first, down to 2016; the same array serves the installed check and the launch.
        /// </summary>
        private static readonly EllemexApplicationId[] BurningRomIds =
        {
            EllemexApplicationId.EllemexApp_EllemexBurningROM2028, EllemexApplicationId.EllemexApp_EllemexBurningROM2027, EllemexApplicationId.EllemexApp_EllemexBurningROM2027VL,
            EllemexApplicationId.EllemexApp_EllemexBurningROM2026, EllemexApplicationId.EllemexApp_EllemexBurningROM2025, EllemexApplicationId.EllemexApp_EllemexBurningROM2024,
            EllemexApplicationId.EllemexApp_EllemexBurningROM2023, EllemexApplicationId.EllemexApp_EllemexBurningROM2022, EllemexApplicationId.EllemexApp_EllemexBurningROM2021,
            EllemexApplicationId.EllemexApp_EllemexBurningROM2020, EllemexApplicationId.EllemexApp_EllemexBurningROM2020VL, EllemexApplicationId.EllemexApp_EllemexBurningROM2019,
            EllemexApplicationId.EllemexApp_EllemexBurningROM2018, EllemexApplicationId.EllemexApp_EllemexBurningROM2017, EllemexApplicationId.EllemexApp_EllemexBurningROM2016,
        };

        /// <summary>
        /// Newest first, down to 2018; LaunchEllemexDuplicateManagerPhoto starts the first of these
        /// that launches.
        /// </summary>
        private static readonly EllemexApplicationId[] DuplicateManagerIds =
        {
            EllemexApplicationId.EllemexApp_EllemexDuplicateManager2028, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2027, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2027VL,
            EllemexApplicationId.EllemexApp_EllemexDuplicateManager2026, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2025, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2024,
            EllemexApplicationId.EllemexApp_EllemexDuplicateManager2023, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2022, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2021,
            EllemexApplicationId.EllemexApp_EllemexDuplicateManager2020, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2020VL, EllemexApplicationId.EllemexApp_EllemexDuplicateManager2019,
            EllemexApplicationId.EllemexApp_EllemexDuplicateManager2018,
        };

        /// <summary>
        /// Newest year first, with the year-less VL id tried only after every year release.
        /// </summary>
        private static readonly EllemexApplicationId[] CalmeVanIds =
        {
            EllemexApplicationId.EllemexApp_CalmeVan2028, EllemexApplicationId.EllemexApp_CalmeVan2027, EllemexApplicationId.EllemexApp_CalmeVan2027VL,
            EllemexApplicationId.EllemexApp_CalmeVan2026, EllemexApplicationId.EllemexApp_CalmeVan2025, EllemexApplicationId.EllemexApp_CalmeVan2024,
            EllemexApplicationId.EllemexApp_CalmeVanVL,
        };

        /// <summary>
        /// The order LaunchEllemexStart2 tries launchers in: the 2019 launcher, the VL one, the
        /// older years, and the dummy launcher id last.
        /// </summary>
        private static readonly EllemexApplicationId[] LauncherIds =
        {
            EllemexApplicationId.EllemexApp_EllemexLauncher2019, EllemexApplicationId.EllemexApp_EllemexLauncherVL, EllemexApplicationId.EllemexApp_Ellemex2018Launcher,
            EllemexApplicationId.EllemexApp_Ellemex2017Launcher, EllemexApplicationId.EllemexApp_Ellemex2016Launcher, EllemexApplicationId.DummyApp_EllemexLauncher,
        };

        /// <summary>
        /// The application that asks (set by the running application at its start).
        /// </summary>
        public static EllemexApplicationId CurrentAppId { get; set; }

        /// <summary>
        /// The release year of the running application: the generation the catalogue registers for
        /// it, else the one its id names (e.g. 2019 for MediaHome 2019); 0 when neither does.
        /// </summary>
        public static int GetCurrentGeneration
        {
            get
            {
                try
                {
                    // The catalogue's own record for the running application is preferred. Its
                    // generation is used whenever the catalogue lists the id, without the
                    // program-file check that GetProgramPath adds.
                    var explorer = SEFactory.CreateSolutionExplorerInstance((int)CurrentAppId);
                    if (explorer.IsInstalledApp((int)CurrentAppId))
                    {
                        return explorer[(int)CurrentAppId].Generation;
                    }
                }
                catch (SEGenericException exception)
                {
                    // Only SEGenericException is caught. A catalogue failure is logged and the
                    // year then comes from the name, while other exceptions reach the caller.
                    Trace.TraceWarning(exception.Message);
                }

                var name = CurrentAppId.ToString();
                // Takes the last run of digits in the enum name. For EllemexApp_EllemexVideo2020VL
                // the reversed name skips "LV", takes "0202", and reversing again gives "2020";
                // DummyApp_EllemexLauncher gives an empty string.
                var digits = new string(name.Reverse().SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).Reverse().ToArray());
                // Only a four-digit run counts as a year, so EllemexApp_EllemexRecode16 ("16")
                // yields 0 just like a name without digits. The invariant culture keeps parsing
                // independent of the user's settings.
                return digits.Length == 4 ? int.Parse(digits, System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
        }

        /// <summary>
        /// The program file name of the installed 2019 launcher; empty when it is not installed.
        /// </summary>
        public static string Launcher2019Name
        {
            get
            {
                // GetProgramPath already checks that the file exists, so null covers both a
                // missing catalogue entry and a missing program file.
                var path = GetProgramPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);
                return path == null ? string.Empty : Path.GetFileName(path);
            }
        }

        /// <summary>
        /// Any stops at the first installed id, so this makes one catalogue query per release,
        /// newest first, until one is found.
        /// </summary>
        public static bool IsEllemexRecodeInstalled() { return RecodeIds.Any(IsInstalled); }
        public static bool IsEllemexRecode16Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode16); }
        public static bool IsEllemexRecode2016Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2016); }
        public static bool IsEllemexRecode2017Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2017); }
        public static bool IsEllemexRecode2018Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2018); }
        public static bool IsEllemexRecode2019Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2019); }
        /// <summary>
        /// The 2020 and 2027 checks also accept that year's VL release; the other year checks test
        /// a single id.
        /// </summary>
        public static bool IsEllemexRecode2020Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2020) || IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2020VL); }
        public static bool IsEllemexRecode2021Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2021); }
        public static bool IsEllemexRecode2022Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2022); }
        public static bool IsEllemexRecode2023Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2023); }
        public static bool IsEllemexRecode2024Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2024); }
        public static bool IsEllemexRecode2025Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2025); }
        public static bool IsEllemexRecode2026Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2026); }
        public static bool IsEllemexRecode2027Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2027) || IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2027VL); }
        public static bool IsEllemexRecode2028Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexRecode2028); }

        public static bool IsEllemexVideoInstalled() { return VideoIds.Any(IsInstalled); }
        public static bool IsEllemexVideo2018Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexVideo2018); }
        public static bool IsEllemexVideo2019Installed() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexVideo2019); }

        /// <summary>
        /// The family checks cover every id in their array, VL releases included; KnowHowPlus has
        /// only one id.
        /// </summary>
        public static bool IsEllemexMediaHomeInstalled() { return MediaHomeIds.Any(IsInstalled); }
        public static bool IsEllemexBurningROMInstalled() { return BurningRomIds.Any(IsInstalled); }
        public static bool IsEllemexDuplicateManagerInstalled() { return DuplicateManagerIds.Any(IsInstalled); }
        public static bool IsEllemexKnownHowInstalled() { return IsInstalled(EllemexApplicationId.EllemexApp_EllemexKnowHowPlus); }
        public static bool IsCalmeVanInstalled() { return CalmeVanIds.Any(IsInstalled); }

        /// <summary>
        /// True while a process of an installed video editor runs.
        /// </summary>
        public static bool IsEllemexVideoRunning()
        {
            // Only releases with an existing program file are checked. Each path is reduced to its
            // file name without extension, so any process of that name counts, whatever folder it
            // runs from.
            return VideoIds.Select(GetProgramPath).Where(path => path != null).Any(IsRunning);
        }

        /// <summary>
        /// True when the newest installed video editor takes slideshow projects for advanced
        /// editing (releases from 2019 on).
        /// </summary>
        public static bool IsEllemexVideoSupportAdvanceEditing()
        {
            // Any installed video release other than 2018 makes this true, so a machine with both
            // 2018 and 2019 installed counts as supporting advanced editing.
            return VideoIds.Where(id => id != EllemexApplicationId.EllemexApp_EllemexVideo2018).Any(IsInstalled);
        }

        /// <summary>
        /// True while the slideshow editor (SelleVan) runs.
        /// </summary>
        public static bool IsSelleVanRunning()
        {
            var path = GetProgramPath(EllemexApplicationId.EllemexApp_SelleVan);
            // Without a usable catalogue path, the fixed file name is used, so any process named
            // SelleVan counts as running.
            return IsRunning(path ?? "SelleVan.exe");
        }

        /// <summary>
        /// Each family launch tries its array newest first and stops at the first release that
        /// starts. A release whose start fails falls through to the next older one.
        /// </summary>
        public static bool LaunchEllemexRecode(IEnumerable<string> arguments) { return LaunchNewest(RecodeIds, arguments); }
        public static bool LaunchEllemexMediaHome(IEnumerable<string> arguments) { return LaunchNewest(MediaHomeIds, arguments); }
        public static bool LaunchEllemexBurningROM(IEnumerable<string> arguments) { return LaunchNewest(BurningRomIds, arguments); }
        public static bool LaunchEllemexDuplicateManagerPhoto(IEnumerable<string> arguments) { return LaunchNewest(DuplicateManagerIds, arguments); }
        /// <summary>
        /// KnowHowPlus and SelleVan have a single id, so these calls either start that program or
        /// return false.
        /// </summary>
        public static bool LaunchEllemexKnownHow(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexKnowHowPlus, arguments); }
        public static bool LaunchCalmeVan(IEnumerable<string> arguments) { return LaunchNewest(CalmeVanIds, arguments); }
        public static bool LaunchSelleVan(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_SelleVan, arguments); }

        public static bool LaunchEllemexVideo2018(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2018, arguments); }
        public static bool LaunchEllemexVideo2019(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2019, arguments); }
        /// <summary>
        /// For 2020 and 2027, the VL release is tried only when the main release is not installed
        /// or fails to start.
        /// </summary>
        public static bool LaunchEllemexVideo2020(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2020, arguments) || Launch(EllemexApplicationId.EllemexApp_EllemexVideo2020VL, arguments); }
        public static bool LaunchEllemexVideo2021(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2021, arguments); }
        public static bool LaunchEllemexVideo2022(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2022, arguments); }
        public static bool LaunchEllemexVideo2023(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2023, arguments); }
        public static bool LaunchEllemexVideo2024(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2024, arguments); }
        public static bool LaunchEllemexVideo2025(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2025, arguments); }
        public static bool LaunchEllemexVideo2026(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2026, arguments); }
        public static bool LaunchEllemexVideo2027(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2027, arguments) || Launch(EllemexApplicationId.EllemexApp_EllemexVideo2027VL, arguments); }
        public static bool LaunchEllemexVideo2028(IEnumerable<string> arguments) { return Launch(EllemexApplicationId.EllemexApp_EllemexVideo2028, arguments); }

        /// <summary>
        /// Starts the launcher (Ellemex Start) without arguments.
        /// </summary>
        public static bool LaunchEllemexStart()
        {
            // Passing null makes Start use an empty argument string.
            return LaunchEllemexStart2(null);
        }

        /// <summary>
        /// Starts the newest installed launcher with the argument string.
        /// </summary>
        public static bool LaunchEllemexStart2(string arguments)
        {
            // Launchers are tried in LauncherIds order. Unlike Launch, the argument string is
            // passed through exactly as given, with no quoting.
            foreach (var path in LauncherIds.Select(GetProgramPath).Where(path => path != null))
            {
                // A launcher whose start fails is skipped and the next one tried. The result is
                // false only when no launcher is installed or none starts.
                if (Start(path, arguments))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsInstalled(EllemexApplicationId applicationId)
        {
            // Installed means the catalogue lists the id and its program file exists.
            return GetProgramPath(applicationId) != null;
        }

        /// <summary>
        /// The program file the catalogue names for the application; null when it is not installed
        /// or the file is gone.
        /// </summary>
        private static string GetProgramPath(EllemexApplicationId applicationId)
        {
            try
            {
                // A new catalogue instance is created on every query, always for the asking
                // application CurrentAppId rather than for the id being looked up.
                var explorer = SEFactory.CreateSolutionExplorerInstance((int)CurrentAppId);
                // The indexer is read only after IsInstalledApp confirms the id, so unlisted ids
                // never reach it.
                if (!explorer.IsInstalledApp((int)applicationId))
                {
                    return null;
                }

                var info = explorer[(int)applicationId];
                var path = info == null ? null : info.InstallationPath;
                // A listed application with an empty path, or with a program file that no longer
                // exists, is treated as not installed.
                return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
            }
            catch (SEGenericException exception)
            {
                // Catalogue errors are logged and read as "not installed", so callers get null or
                // false instead of an exception.
                Trace.TraceWarning(exception.Message);
                return null;
            }
        }

        private static bool LaunchNewest(IEnumerable<EllemexApplicationId> applicationIds, IEnumerable<string> arguments)
        {
            // Any short-circuits at the first id whose Launch returns true. With 2027 and 2025
            // installed, only 2027 starts, unless its start fails.
            return applicationIds.Any(id => Launch(id, arguments));
        }

        private static bool Launch(EllemexApplicationId applicationId, IEnumerable<string> arguments)
        {
            var path = GetProgramPath(applicationId);
            if (path == null)
            {
                return false;
            }

            // Null arguments give no command line, and an empty sequence gives an empty one.
            // Otherwise each argument is wrapped in double quotes with inner quotes escaped by a
            // backslash, and null entries become an empty quoted pair; the arguments a b and x"y
            // become "a b" "x\"y".
            var commandLine = arguments == null
                ? null
                : string.Join(" ", arguments.Select(argument => "\"" + (argument ?? string.Empty).Replace("\"", "\\\"") + "\""));
            return Start(path, commandLine);
        }

        private static bool Start(string path, string arguments)
        {
            try
            {
                // With UseShellExecute false, the file is run directly as a program rather than
                // through the shell; the call does not wait for the process to finish.
                Process.Start(new ProcessStartInfo(path, arguments ?? string.Empty) { UseShellExecute = false });
                return true;
            }
            catch (Win32Exception exception)
            {
                // Only Win32Exception is caught, for example a file that cannot be started. It is
                // logged and reported as false, so the family launches move on to an older
                // release.
                Trace.TraceError(exception.Message);
                return false;
            }
        }

        private static bool IsRunning(string programPath)
        {
            // Matching is by process name only: the file name without folder or extension.
            var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(programPath));
            foreach (var process in processes)
            {
                // The Process objects are only counted, so each is disposed at once; the array's
                // length is still valid afterwards.
                process.Dispose();
            }

            return processes.Length > 0;
        }
    }
}
