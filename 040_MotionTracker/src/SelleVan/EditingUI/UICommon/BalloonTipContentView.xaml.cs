/*
 * Shows the no-update tip text with the running assembly's file version substituted for
 * [APP_VERSION]. Both strings are computed before InitializeComponent and exposed as read-only
 * properties, with the control as its own DataContext.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;

namespace SelleVan.EditingUI.UICommon
{
    /// <summary>
    /// Interaction logic for BalloonTipContentView.xaml
    /// </summary>
    public partial class BalloonTipContentView : UserControl
    {
        public BalloonTipContentView()
        {
            _versionString = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();
            _noupdateTips = MotionTracker.MTResources.Strings.GetString("EditingUI.NoUpdateTips").Replace("[APP_VERSION]", _versionString);

            InitializeComponent();
            this.DataContext = this;
        }

        public string VersionString { get { return _versionString; } }
        public string NoUpdateTips { get { return _noupdateTips; } }

        private string _versionString = "";
        private string _noupdateTips = "";
    }
}
