// Stand-in for SolutionExplorerCLI.SolutionExplorer, the catalogue of the maker's applications
// installed on this machine. The real catalogue is filled by the maker's installers; here its
// registrations are read from the SOLUTION_EXPLORER_REGISTRATIONS environment variable, else the
// SolutionExplorerRegistrations appSetting: entries "<application id>=<program file>|<generation>"
// separated by ';' (e.g. "87=C:\Ellemex\MediaHome.exe|2019"). An application without an entry is not
// installed, and the catalogue refuses to describe it.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace SolutionExplorerCLI
{
    public class SolutionExplorer
    {
        private readonly Dictionary<int, ApplicationInstallationInfo> registrations = new Dictionary<int, ApplicationInstallationInfo>();

        internal SolutionExplorer()
        {
            var text = Environment.GetEnvironmentVariable("SOLUTION_EXPLORER_REGISTRATIONS") ?? ConfigurationManager.AppSettings["SolutionExplorerRegistrations"] ?? string.Empty;
            foreach (var entry in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var idAndPath = entry.Split(new[] { '=' }, 2);
                var pathAndGeneration = idAndPath.Length == 2 ? idAndPath[1].Split('|') : new string[0];
                int applicationId;
                int generation;
                if (pathAndGeneration.Length != 2 || !int.TryParse(idAndPath[0].Trim(), out applicationId) || !int.TryParse(pathAndGeneration[1].Trim(), out generation))
                {
                    throw new SEGenericException("Malformed registration: " + entry);
                }

                var path = pathAndGeneration[0].Trim();
                var version = File.Exists(path) ? FileVersionInfo.GetVersionInfo(path).FileVersion : null;
                registrations[applicationId] = new ApplicationInstallationInfo(path, version, CultureInfo.CurrentUICulture.Name, generation);
            }
        }

        /// <summary>Whether the application with this id is registered as installed.</summary>
        public bool IsInstalledApp(int applicationId)
        {
            return registrations.ContainsKey(applicationId);
        }

        /// <summary>The installation of an application; one that is not installed has none.</summary>
        public ApplicationInstallationInfo this[int applicationId]
        {
            get
            {
                ApplicationInstallationInfo info;
                if (!registrations.TryGetValue(applicationId, out info))
                {
                    throw new SEInternalErrorException("Application " + applicationId + " is not installed");
                }
                return info;
            }
        }
    }
}
