using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using System.Windows.Controls;

namespace Elnolin.Views
{
    /// <summary>
    /// The view of a device's image and video browsing modes; its subclasses set the mode's view model as DataContext.
    /// </summary>
    public partial class DeviceImageVideoBrowsingView : UserControl
    {
        static DeviceImageVideoBrowsingView()
        {
            Trace.SetMark(typeof(DeviceImageVideoBrowsingView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }

        public DeviceImageVideoBrowsingView()
        {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            InitializeComponent();
        }
    }
}
