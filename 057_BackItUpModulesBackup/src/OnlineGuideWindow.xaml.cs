using BackItUp.Theme.CustomControl;
using BIUCore.Cloud;
using BIUCore.Models;

namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide to an online storage service: which service the online backup task goes to.
    /// </summary>
    public partial class OnlineGuideWindow : NormalWindow
    {
        public OnlineGuideWindow(OnlineTarget onlineTarget)
        {
            InitializeComponent();
            CloudName = CloudHelper.GetCloudNameByOnlineTarget(onlineTarget, null);
            Title = CloudName;
            DataContext = this;
        }

        /// <summary>The name of the service the guide is about.</summary>
        public string CloudName { get; private set; }
    }
}
