/*
 * Code-behind for a UserControl that sets no DataContext, so its markup binds against whatever
 * context it inherits. Its Loaded handler returns at once unless Locator reports a SimilarView as
 * the current view.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// SimilarTabsPopupSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SimilarTabsPopupSettingView : UserControl
    {
        public SimilarTabsPopupSettingView()
        {
            InitializeComponent();

            Loaded += SimilarPopupSettingView_Loaded;
            Unloaded += SimilarPopupSettingView_Unloaded;
        }

        private void SimilarPopupSettingView_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void SimilarPopupSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            var similarView = Locator.GetCurrentView() as SimilarView;
            if (similarView == null)
            {
                return;
            }

            var popupview = similarView.SimilarPopUpSetting;
        }
    }
}
