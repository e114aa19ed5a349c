using System.ComponentModel.Composition;
using BackItUp.Infrastructure;

namespace BackItUp.Modules.Home.RegionVIews
{
    /// <summary>
    /// The action region's view model for a phone backup job. As a shared part, one instance
    /// serves every navigation to the view.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HomeMobileActionViewModel : ViewModelBase
    {
    }
}
