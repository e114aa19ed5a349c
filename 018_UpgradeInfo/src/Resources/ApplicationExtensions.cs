/*
 * Treats the code as running in a designer when the executing assembly's folder does not start
 * with the folder of the running Application subclass's assembly. A null application or an unknown
 * folder yields false.
 */
using System;
using System.Reflection;
using System.Windows;
using System.IO;

namespace UpgradeInfo.Resources {
    static class ApplicationExtensions {
        static internal bool IsInDesignMode(this Application self) {
            if (self == null) return false;

            var assemblyLocation = Path.GetDirectoryName(self.GetType().Assembly.Location);
            var executingAssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // A case-insensitive prefix test, so an assembly in a subfolder of the application
            // folder still counts as not in design mode.
            return (executingAssemblyLocation != null) && (assemblyLocation != null) &&
                   !executingAssemblyLocation.StartsWith(assemblyLocation, StringComparison.OrdinalIgnoreCase);
        }
    }
}
