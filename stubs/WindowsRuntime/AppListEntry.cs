// Stand-in for an app entry of a Store package (Windows Runtime Windows.ApplicationModel.Core.AppListEntry) that can be
// launched. With no Store on this machine it can't start anything and answers false.
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Core
{
    public class AppListEntry
    {
        public Task<bool> LaunchAsync()
        {
            return Task.FromResult(false);
        }
    }
}
