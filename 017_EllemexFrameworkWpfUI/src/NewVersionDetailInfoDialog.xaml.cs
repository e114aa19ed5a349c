/*
 * Presents the release notes of a new version as a modal window owned by the main window and bound
 * to itself. The constructor splits the update text into lines for DetailInfos and builds the two
 * title strings from resource templates. The Update Now and Skip buttons close it with true or
 * false through CloseDialog. A mandatory update turns CanShowCloseButton off.
 */
using System.Collections.Generic;
using System.Windows;
using Ellemex.Framework.UXLibrary.Controls;

namespace Ellemex.Framework.Wpf.UI
{
    /// <summary>
    /// Interaction logic for NewVersionDetailInfoDialog.xaml
    /// </summary>
    public partial class NewVersionDetailInfoDialog : ToolWindow
    {
        private string mVersion = "";
        private string mAppTitle = "";
        private List<string> mDetailInfos = new List<string>();
        public NewVersionDetailInfoDialog(string appName, string version, string updateInfo, bool isMustUpdate = false)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            Version = version;
            AppTitle = appName;
            IsMustUpdate = isMustUpdate;
            // Splitting on both '\n' and '\r' with RemoveEmptyEntries drops the blank entries that
            // "\r\n" pairs and empty lines leave, so "A\r\nB\n\nC" gives three items: A, B and C.
            mDetailInfos.AddRange(updateInfo.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
            DataContext = this;

            // A resource that is not a string gives null and leaves the title null; otherwise
            // every "[APPLICATION_NAME]" placeholder is replaced with appName.
            string titleResource = FindResource("Ellemex.Framework.UXLibrary.NewVersionTitle") as string;
            if (titleResource != null)
            {
                TitleDescription = titleResource.Replace("[APPLICATION_NAME]", appName);
            }

            string versionResource = FindResource("Ellemex.Framework.UXLibrary.NewVersionIsAvailable") as string;
            if (versionResource != null)
            {
                TitleVersion = versionResource.Replace("[APPLICATION_NAME]", appName);
            }

            // These runs are filled directly rather than through bindings, so they show the values
            // computed above.
            runTextTitleVersion.Text = TitleVersion;
            runTextVersion.Text = Version;
        }

        public List<string> DetailInfos
        {
            get { return mDetailInfos; }
            set { mDetailInfos = value; }
        }


        public string AppTitle
        {
            get { return mAppTitle; }
            set { mAppTitle = value; }
        }

        public string Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        public string TitleDescription { get; private set; }

        public string TitleVersion { get; private set; }

        public bool IsMustUpdate { get; private set; }

        /// <summary>
        /// This is the inverse of IsMustUpdate, so the view can hide its close control when
        /// skipping is not allowed.
        /// </summary>
        public bool CanShowCloseButton
        {
            get
            {
                return !IsMustUpdate;
            }
        }
        /// <summary>
        /// Setting DialogResult supplies the value that ShowDialog returns to the caller before the
        /// window closes.
        /// </summary>
        private void CloseDialog(bool result)
        {
            DialogResult = result;
            Close();
        }

        private void btnUpdateNow_Click(object sender, RoutedEventArgs e)
        {
            CloseDialog(true);
        }

        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            CloseDialog(false);
        }
    }
}
