// Stand-in for Windows.Management.Deployment.PackageManager: lists the Store packages installed for
// a user. This machine has no Store package registry, so no package is ever found.
using System.Collections.Generic;
using Windows.ApplicationModel;

namespace Windows.Management.Deployment
{
    public class PackageManager
    {
        public IEnumerable<Package> FindPackagesForUser(string userSecurityId, string packageFamilyName)
        {
            return new List<Package>();
        }
    }
}
